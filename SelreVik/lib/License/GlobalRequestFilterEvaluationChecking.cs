/*
 * Blocks API requests once an unlicensed installation passes its trial limits. Registering adds a
 * global request filter to the app host. For each request the filter skips a few request types,
 * resolves the license manager and, only in evaluation mode, counts the rows in two tables. If
 * either table holds more than 500 rows, the response gets status 403 with a message listing the
 * limits, and the request is ended so the service never runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ServiceStack;
using ServiceStack.Data;
using ServiceStack.Web;
using SelreVik.ServiceInterface.lib;

namespace SelreVik.lib.License
{
	public class GlobalRequestFilterEvaluationChecking
	{
		private ServiceStack.IAppHost _appHost;

		public GlobalRequestFilterEvaluationChecking(IAppHost apphost)
		{
			_appHost = apphost;
		}

		/**
		 *	Registers the evaluation mode checking for every API request.
		 */
		public void RegisterGlobalFilterEvalutionLimitation()
		{
			Action<IRequest, IResponse, object> handler = EvaluationChecking;
			_appHost.GlobalRequestFilters.Add(handler);
		}

		/**
		 * This is a general checking logic for all API access/request.
		 * */
		private void EvaluationChecking(IRequest req, IResponse res, object dto)
		{
			// Requests are matched by the DTO's type name, so requests of these types are never
			// blocked, even past the limit.
			List<string> excludedAPIs = new List<string>() { "Authenticate", "GetApiKeys", "Hello" };
			
			// certain request bypass this logic
			if (excludedAPIs.Contains(dto.GetType().Name))
			{
				return;
			}

			// The license manager is resolved per request, so the filter uses whatever mode the
			// registered instance holds at that moment.
			var licenseManager = _appHost.GetContainer().Resolve<ISmartLicenseManager>();

			// no license is running in evaluation mode.
			if (licenseManager.LicenseMode == SmartLicenseMode.Evaluation)
			{
				if (CheckEvaluationTransactionIsOverLimit())
				{
					res.StatusCode = (int) System.Net.HttpStatusCode.Forbidden;
					res.StatusDescription = "Forbidden. Evaluation mode transaction exceeded.";

					string message = "Program's trial evaluation mode have already exceed the transaction limit. Please contact administrator or vendor to obtain the required license/cover.";
					message += System.Environment.NewLine + EvaluationLimitConditionMessage();

					var errorResponse = ServiceStack.DtoUtils.CreateResponseDto(dto, new ResponseStatus("403 Forbidden.", message));
					res.WriteToResponse(req, errorResponse);
					// Ending the request after the error is written stops later filters and the
					// service itself from running.
					res.EndRequest();
				}
			}

		}

		/**
		 * Checks whether any evaluation transaction limit is exceeded.
		 */
		private bool CheckEvaluationTransactionIsOverLimit()
		{
			return CheckAcStockBalanceDetailExceedLimit() || CheckAcAccountGLDetailExceedLimit();
		}

		/**
		 * <summary>
		 * Check if AcStockBalanceDetail record exceed 500 records.
		 * <returns> true if it is exceed. </returns>
		 * </summary>
		 */
		private bool CheckAcStockBalanceDetailExceedLimit()
		{
			bool isExceed = false;

			var dbFactory = _appHost.GetContainer().Resolve<IDbConnectionFactory>();

			using (IDbConnection db = dbFactory.CreateDbConnection())
			{
				db.Open();
				// The row count is read from the Rows column of the procedure's first result row:
				// a count of 501 exceeds the limit, while exactly 500 does not.
				string sql = "exec sp_spaceused AcStockBalanceDetail";

				var result = FuncLib.OpenSQL(sql);
				// A null result counts as not exceeded.
				if (result != null)
				{
					if (Convert.ToInt32(result.Rows[0]["Rows"]) > 500)
					{
						isExceed = true;
					}
				}
			}
			return isExceed;
		}

		/**
		 * <summary>
		 * Check if AcAccountGLDetail record exceed 500 records.
		 * <returns> true if it is exceed. </returns>
		 * </summary>
		 */
		private bool CheckAcAccountGLDetailExceedLimit()
		{
			bool isExceed = false;

			var dbFactory = _appHost.GetContainer().Resolve<IDbConnectionFactory>();

			using (IDbConnection db = dbFactory.CreateDbConnection())
			{
				db.Open();
				// This is the same check as for the stock table, applied to the GL detail table.
				string sql = "exec sp_spaceused AcAccountGLDetail";

				var result = FuncLib.OpenSQL(sql);
				if (result != null)
				{
					if (Convert.ToInt32(result.Rows[0]["Rows"]) > 500)
					{
						isExceed = true;
					}
				}
			}
			return isExceed;
		}

		private string EvaluationLimitConditionMessage()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("EVALUATION COPY -");
			stringBuilder.AppendLine("1. Stock Card transaction should not more than 500 records.");
			stringBuilder.AppendLine("2. GL transaction should not more than 500 records.");

			return stringBuilder.ToString();
		}
	}
}
