/*
 * Static helpers that work against the database named by the GalsaRo connection string and round
 * money amounts. Two of them run pfGetSystemDocument with the same three parameters and read
 * different columns of its first row. OpenSQL runs arbitrary query text into a DataTable, and
 * RoundCent rounds to the nearest 0.05 using RoundValue. Each database helper opens its own
 * connection and closes it in finally.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
namespace SelreVik.ServiceInterface.lib
{
    public static class FuncLib
    {
        /// <summary>
        /// Returns NextPossibleNumber from the procedure's first row, or an empty string when no
        /// rows come back or any exception is thrown, since the catch swallows it.
        /// </summary>
        public static string GetNextDocumentNo(string AcDocumentDID, string AcCompanyID, string AcUserID)
        {

            string returnValue = string.Empty;
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());
            try
            {
                sqlConnection.Open();

                // Values are bound as named parameters rather than joined into the SQL text; the
                // command timeout is 600 seconds.
                SqlCommand cmd = new SqlCommand("exec pfGetSystemDocument @AcDocumentDID, @AcCompanyID, @AcUserID", sqlConnection);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("AcDocumentDID", AcDocumentDID);
                cmd.Parameters.AddWithValue("AcCompanyID", AcCompanyID);
                cmd.Parameters.AddWithValue("AcUserID", AcUserID);

                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);

                if (dt.Rows.Count > 0)
                {
                    returnValue = dt.Rows[0]["NextPossibleNumber"].ToString();
                }
                else
                {
                    returnValue = string.Empty;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                sqlConnection.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// Makes the same procedure call as GetNextDocumentNo but returns AcDocumentAsID; calling
        /// both runs the procedure twice.
        /// </summary>
        public static string GetDocumentNoDID(string AcDocumentDID, string AcCompanyID, string AcUserID)
        {

            string returnValue = string.Empty;
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());
            try
            {
                sqlConnection.Open();

                SqlCommand cmd = new SqlCommand("exec pfGetSystemDocument @AcDocumentDID, @AcCompanyID, @AcUserID", sqlConnection);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("AcDocumentDID", AcDocumentDID);
                cmd.Parameters.AddWithValue("AcCompanyID", AcCompanyID);
                cmd.Parameters.AddWithValue("AcUserID", AcUserID);

                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);

                if (dt.Rows.Count > 0)
                {
                    returnValue = dt.Rows[0]["AcDocumentAsID"].ToString();
                }
                else
                {
                    returnValue = string.Empty;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                sqlConnection.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// Executes SqlQuery exactly as given; unlike the two document helpers it rethrows any
        /// failure to the caller, while finally still closes the connection.
        /// </summary>
        public static DataTable OpenSQL(string SqlQuery)
        {
            SqlConnection Cn = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());

            DataTable Dt = new DataTable();
            try
            {
                Cn.Open();
                SqlDataAdapter adapter = new SqlDataAdapter(new SqlCommand(SqlQuery, Cn) { CommandTimeout = 600 });
                adapter.Fill(Dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Cn.Close();
            }
            return Dt;
        }

        /// <summary>
        /// Rounds to the nearest 0.05 using the hundredths digit: 1 or 2 round down to the tenth, 3
        /// to 7 land on .x5, 8 or 9 round up and 0 stays. For example 12.32 gives 12.30, 12.34
        /// gives 12.35 and 12.38 gives 12.40. Negatives are rounded on their magnitude and the sign
        /// is restored, so -12.34 gives -12.35.
        /// </summary>
        public static decimal RoundCent(string sValue)
        {

            int RoundingOption = 0;
            bool NegativeFIg = false;

            decimal nValue;
            string sAmount;
            decimal result;

            // Convert.ToDecimal throws on text that is not a number; N2 then fixes exactly two
            // decimals.
            nValue = Convert.ToDecimal(sValue);
            sAmount = nValue.ToString("N2");

            result = 0;

            if (decimal.TryParse(sAmount, out result) == false)
            {
                return 0;
            }
            else
            {
                if (result < 0)
                {
                    NegativeFIg = true;
                    result = (result) * -1;
                }
                else
                {
                    NegativeFIg = false;
                }

                // The last character of the N2 text is the hundredths digit, 0 to 9.
                RoundingOption = Convert.ToInt32(sAmount[sAmount.Length - 1].ToString());


                if (RoundingOption > 0 & RoundingOption <= 2)
                {
                    if (NegativeFIg == true) { return RoundValue(result, 1) * -1; }
                    else { return RoundValue(result, 1); }
                }
                else if (RoundingOption >= 3 & RoundingOption <= 4)
                {
                    // RoundValue first rounds 12.34 down to 12.3, and adding 0.05 lands on 12.35.
                    if (NegativeFIg == true) { return (RoundValue(result, 1) + 0.05m) * -1; }
                    else { return RoundValue(result, 1) + 0.05m; }
                }
                else if (RoundingOption >= 5 & RoundingOption <= 7)
                {
                    // RoundValue first rounds 12.36 up to 12.4, and subtracting 0.05 lands on
                    // 12.35.
                    if (NegativeFIg == true) { return (RoundValue(result, 1) - 0.05m) * -1; }
                    else { return RoundValue(result, 1) - 0.05m; }
                }
                else
                {
                    if (NegativeFIg == true) { return RoundValue(result, 1) * -1; }
                    else { return RoundValue(result, 1); }
                }
            }
        }


        /// <summary>
        /// Rounds half away from zero to nDigits decimals by flooring the magnitude times
        /// 10^nDigits plus 0.5: RoundValue(2.45, 1) is floor(25.0) / 10 = 2.5, and -2.45 gives
        /// -2.5. The scaled value passes through Convert.ToInt32, so one beyond the int range
        /// throws OverflowException.
        /// </summary>
        public static decimal RoundValue(decimal nValue, int nDigits)
        {
            decimal nRndMult = (decimal)Math.Pow((double)10, (double)nDigits);

            if (nValue < 0)
            {
                nValue = nValue * -1;
                return Convert.ToInt32(Math.Floor((nValue * nRndMult) + 0.5m)) / nRndMult * -1;
            }
            else
            {
                return Convert.ToInt32(Math.Floor((nValue * nRndMult) + 0.5m)) / nRndMult;
            }
        }

    }
}
