/*
 * Starts the self-hosted ServiceStack web service, then prints a startup summary built from app
 * settings and waits on a modal form and then console input, so the host keeps serving until both
 * are dismissed.
 */
using System;
using System.Text;
using Funq;
using SelreVik.ServiceInterface;
using ServiceStack;
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using System.Configuration;

namespace SelreVik
{
    class Program
    {
        static void Main(string[] args)
        {

            ServiceStack.Licensing.RegisterLicense("YOUR_SERVICESTACK_LICENSE_KEY");

            // Each ToString() call throws NullReferenceException if its key is missing from the
            // config file, while CustomerName has no such call, so a missing value just prints
            // blank.
            string selfHostIP_Init = ConfigurationManager.AppSettings["MySelfHostIPAddress_Init"].ToString();
            string selfHostIP = ConfigurationManager.AppSettings["MySelfHostIPAddress"].ToString();
            // The host listens on the Init address, while the other address is only shown in the
            // summary below.
            new AppHost().Init().Start(selfHostIP_Init);

            string solutionProviderCompanyName = ConfigurationManager.AppSettings["SolutionProviderCompanyName"].ToString();
            string customerName = ConfigurationManager.AppSettings["CustomerName"];
            string databaseName = ConfigurationManager.AppSettings["DatabaseName"].ToString();
            string strConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

            StringBuilder sb = new StringBuilder();

            sb.AppendLine(string.Format("Customer Name: {0}", customerName));
            sb.AppendLine(string.Format("Database Name: {0}", databaseName));
            sb.AppendLine(string.Format("EldeNix GalsaRo WebAPI Self Host listening at {0}", selfHostIP));
            sb.AppendLine(string.Format("Configuration File: {0}", strConfigurationFile));
            sb.AppendLine(string.Format("Powered by {0}", solutionProviderCompanyName));

            Console.WriteLine(sb.ToString());
            SelfHostInfoForm frm = new SelfHostInfoForm();
            // ShowDialog blocks this thread until the form closes, then ReadLine keeps the
            // process, and with it the host, running until Enter is pressed.
            frm.ShowDialog();
            Console.ReadLine();
        }
    }
}
