/*
 * Declares an authenticated ServiceStack service with one private constant and a parameterless
 * constructor.
 */
#region

using ServiceStack;
using ServiceStack.Web;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using Microsoft.VisualBasic;
using System.Data.SqlClient;

#endregion

namespace SelreVik.ServiceInterface
{
	/// <summary>
	/// ServiceStack rejects requests without an authenticated session before any operation of this
	/// service runs.
	/// </summary>
	[Authenticate]
	public class SupplierPurchaseOrdersService : Service
	{
		private const int PageCount = 20;

		public SupplierPurchaseOrdersService() { }
	}
}
