// Stand-in for ServiceStack.Service: the base of the services, with Db opened from the registered IDbConnectionFactory, Request/Response and sessions.
using System;
using System.Data;
using Funq;
using ServiceStack.Auth;
using ServiceStack.Configuration;
using ServiceStack.Data;
using ServiceStack.Web;

namespace ServiceStack
{
    public abstract class Service : IService, IDisposable
    {
        IDbConnection db;

        public virtual IRequest Request { get; set; }
        public virtual IResponse Response => Request?.Response;
        public virtual Container Container => HostContext.Container;
        public virtual IAppSettings AppSettings => HostContext.AppSettings;

        /// <summary>Opened on first use from the registered IDbConnectionFactory; closed when the service is disposed.</summary>
        public virtual IDbConnection Db => db ?? (db = HostContext.Resolve<IDbConnectionFactory>().OpenDbConnection());

        public virtual T TryResolve<T>() => HostContext.TryResolve<T>();
        public virtual T Resolve<T>() => HostContext.Resolve<T>();

        /// <summary>Another service sharing this request; dispose it after use.</summary>
        public virtual T ResolveService<T>() where T : class
        {
            var service = (T)(Container?.CreateInstance(typeof(T)) ?? Activator.CreateInstance(typeof(T)));
            if (service is Service s) s.Request = Request;
            return service;
        }

        public virtual IAuthSession GetSession(bool reload = false) => Request.GetSession(reload);
        public virtual bool IsAuthenticated => GetSession()?.IsAuthenticated == true;

        public virtual void Dispose()
        {
            db?.Dispose();
            db = null;
        }
    }
}
