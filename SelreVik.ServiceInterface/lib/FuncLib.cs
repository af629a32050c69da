/*
 * Static helpers for direct SQL Server access and for cash rounding. Both document-number helpers
 * call the same stored procedure with the same three parameters and differ only in which column of
 * the first returned row they read; each opens and closes its own connection. OpenSQL runs SQL
 * text from the caller and hands back the filled table. RoundCent snaps an amount to the nearest
 * 0.05 with the help of RoundValue, which rounds halves away from zero to a given number of
 * decimals.
 */
using System;
using ServiceStack;
using ServiceStack.Text;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;


namespace SelreVik.ServiceInterface.lib
{
    public static class FuncLib
    {

        public static string GetNextDocumentNo(string AcDocumentDID, string AcCompanyID, string AcUserID)
        {
            // This stays empty when the procedure returns no rows or when anything in the try
            // throws, because the catch discards the exception; the caller gets the same empty
            // string in both cases.
            string results = string.Empty;

            string cs = ConfigurationManager.ConnectionStrings["GalsaRo"].ToString();
            SqlConnection con = new SqlConnection(cs);

            try
            {
                con.Open();
                // Parameter values are bound by name, and the command may run for up to 600
                // seconds.
                SqlCommand cmd = new SqlCommand("exec pfGetSystemDocument @AcDocumentDID, @AcCompanyID, @AcUserID", con);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("AcDocumentDID", AcDocumentDID);
                cmd.Parameters.AddWithValue("AcCompanyID", AcCompanyID);
                cmd.Parameters.AddWithValue("AcUserID", AcUserID);
                DataTable table = new DataTable();
                System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter(cmd);
                adapter.Fill(table);
                if (table.Rows.Count > 0)
                {
                    // Only the first row is read, and a DBNull value becomes an empty string
                    // through ToString.
                    results = table.Rows[0]["NextPossibleNumber"].ToString();
                }
                else
                    results = string.Empty;
            }
            catch (Exception)
            {
            }
            finally
            {
                con.Close();
            }
            return results;
        }


        public static string GetDocumentNoDID(string AcDocumentDID, string AcCompanyID, string AcUserID)
        {
            string results = string.Empty;

            string cs = ConfigurationManager.ConnectionStrings["GalsaRo"].ToString();
            SqlConnection con = new SqlConnection(cs);

            try
            {
                con.Open();
                SqlCommand cmd = new SqlCommand("exec pfGetSystemDocument @AcDocumentDID, @AcCompanyID, @AcUserID", con);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("AcDocumentDID", AcDocumentDID);
                cmd.Parameters.AddWithValue("AcCompanyID", AcCompanyID);
                cmd.Parameters.AddWithValue("AcUserID", AcUserID);
                DataTable table = new DataTable();
                System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter(cmd);
                adapter.Fill(table);
                if (table.Rows.Count > 0)
                {
                    // This makes the same call as GetNextDocumentNo but reads the AcDocumentAsID
                    // column instead of NextPossibleNumber.
                    results = table.Rows[0]["AcDocumentAsID"].ToString();
                }
                else
                    results = string.Empty;
            }
            catch (Exception)
            {
            }
            finally
            {
                con.Close();
            }
            return results;
        }

        public static DataTable OpenSQL(string SqlQuery)
        {
            string cs = ConfigurationManager.ConnectionStrings["GalsaRo"].ToString();
            SqlConnection con = new SqlConnection(cs);
            DataTable dt = new DataTable();
            try
            {
                con.Open();

                SqlCommand cmd = new SqlCommand(SqlQuery, con);
                cmd.CommandTimeout = 600;

                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                adapter.Fill(dt);
            }
            catch (Exception ex)
            {
                // Unlike the document-number helpers, this lets failures reach the caller, and the
                // finally block still closes the connection.
                throw ex;
            }
            finally
            {
                con.Close();
            }
            return dt;
        }

        public static Decimal RoundCent(string sValue)
        {
            Decimal nValue = System.Convert.ToDecimal(sValue);
            string sDigits = nValue.ToString("N2");
            Decimal dVal;
            if (Decimal.TryParse(sDigits, out dVal) == false)
                return 0;
            Boolean bNegative;
            // The sign is set aside here and restored at the end, so -12.34 becomes -12.35 just as
            // 12.34 becomes 12.35.
            if (dVal < 0)
            {
                bNegative = true;
                dVal = dVal * -1;
            }
            else
                bNegative = false;
            // The last character of the N2 text is the hundredths digit, and it picks the branch.
            // For example, 12.31 and 12.32 go to 12.3; 12.33 and 12.34 go to 12.3 + 0.05 = 12.35;
            // 12.35 to 12.37 go to 12.4 - 0.05 = 12.35; 12.38 and 12.39 go to 12.4; and 12.30
            // falls to the last branch as 12.3.
            int iLastValue = System.Convert.ToInt32(sDigits[sDigits.Length - 1].ToString());
            if (iLastValue > 0 && iLastValue <= 2)
            {
                if (bNegative == true)
                    return RoundValue(dVal, 1) * -1;
                else
                    return RoundValue(dVal, 1);
            }
            else if (iLastValue >= 3 && iLastValue <= 4)
            {
                if (bNegative == true)
                    return (RoundValue(dVal, 1) + 0.05m) * -1;
                else
                    return RoundValue(dVal, 1) + 0.05m;
            }
            else if (iLastValue >= 5 && iLastValue <= 7)
            {
                if (bNegative == true)
                    return (RoundValue(dVal, 1) - 0.05m) * -1;
                else
                    return RoundValue(dVal, 1) - 0.05m;
            }
            else
            {
                if (bNegative == true)
                    return RoundValue(dVal, 1) * -1;
                else
                    return RoundValue(dVal, 1);
            }
        }

        public static decimal RoundValue(decimal nValue, int nDigits)
        {
            // The magnitude is scaled, has 0.5 added and is floored, then scaled back. So 2.345 at
            // 2 digits gives floor(235.0) / 100 = 2.35 and -2.345 gives -2.35, which means halves
            // go away from zero. The scaled value must fit in an Int32, or Convert.ToInt32 throws
            // OverflowException.
            decimal nPower = (decimal)Math.Pow(10, nDigits);
            if (nValue < 0)
            {
                nValue = nValue * -1;
                return ((decimal)Convert.ToInt32(Math.Floor(nValue * nPower + 0.5m)) / nPower) * -1;
            }
            else
                return (decimal)Convert.ToInt32(Math.Floor(nValue * nPower + 0.5m)) / nPower;
        }

    }
}
