/*
 * Declares a ServiceStack service class that only authenticated callers can reach, with a constant
 * PageCount of 20 and an empty constructor.
 */
using ServiceStack;
using ServiceModel = SelreVik.ServiceModel;
using ServiceModelTypes = SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.OrmLite;
using System.Data.Common;
using ServiceStack.Logging;
using ServiceStack.Text;
using SmartWebApiUtilities;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects unauthenticated requests to this service before any of its handlers
    /// run.
    /// </summary>
    [Authenticate]
    public class CustomerOtherReceiptsSimpleService : Service
    {
        /// <summary>
        /// This constant is private by default, so only code in this class can read it.
        /// </summary>
        const int PageCount = 20;
        public CustomerOtherReceiptsSimpleService()
        { }
    }
}
