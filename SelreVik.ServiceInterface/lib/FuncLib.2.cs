/*
 * Static helpers for SQL Server access and cash rounding. Each database helper opens its own
 * connection from the "GalsaRo" connection string and runs one command with a 600-second timeout.
 * It then reads the result into a DataTable and closes the connection in a finally block. The two
 * document-number helpers call the same stored procedure with the same three parameters and differ
 * only in which column of the first row they return. They swallow any failure inside the try and
 * return an empty string. RoundCent builds on RoundValue to round an amount to the nearest 0.05.
 */
using System;

using System.Windows.Forms;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

using System.Net.Mail;
using System.Net.Mime;
using Microsoft.VisualBasic;

namespace SelreVik.ServiceInterface.lib
{
    public static class FuncLib
    {
        /// <summary>
        /// Returns the NextPossibleNumber column of the first row from pfGetSystemDocument for the
        /// given document, company and user. It returns an empty string when no row comes back or
        /// when opening or querying fails.
        /// </summary>
        public static String GetNextDocumentNo(string AcDocumentDID, string AcCompanyID, string AcUserID)
        {
            String AcDocumentAsID = string.Empty;

            // The connection is built outside the try, so a missing "GalsaRo" connection string
            // throws to the caller rather than giving an empty string.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());

            try
            {
                myConnection.Open();

                SqlCommand myCommand = new SqlCommand("exec pfGetSystemDocument @AcDocumentDID, @AcCompanyID, @AcUserID", myConnection);
                // 600 seconds, far above the 30-second SqlCommand default, so a slow procedure
                // call is not cut off early.
                myCommand.CommandTimeout = 600;
                myCommand.Parameters.AddWithValue("AcDocumentDID", AcDocumentDID);
                myCommand.Parameters.AddWithValue("AcCompanyID", AcCompanyID);
                myCommand.Parameters.AddWithValue("AcUserID", AcUserID);

                DataTable dt = new DataTable();

                SqlDataAdapter da = new SqlDataAdapter(myCommand);
                da.Fill(dt);

                if (dt.Rows.Count > 0)
                {
                    // Only the first row is read; any further rows the procedure returns are
                    // ignored.
                    AcDocumentAsID = dt.Rows[0]["NextPossibleNumber"].ToString();
                }
                else
                {
                    AcDocumentAsID = string.Empty;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                myConnection.Close();
            }
            return AcDocumentAsID;
        }

        /// <summary>
        /// Same call as GetNextDocumentNo, but returns the AcDocumentAsID column of the first row;
        /// failure or an empty result again gives an empty string.
        /// </summary>
        public static String GetDocumentNoDID(string AcDocumentDID, string AcCompanyID, string AcUserID)
        {
            String AcDocumentAsID = string.Empty;

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());

            try
            {
                myConnection.Open();

                SqlCommand myCommand = new SqlCommand("exec pfGetSystemDocument @AcDocumentDID, @AcCompanyID, @AcUserID", myConnection);
                myCommand.CommandTimeout = 600;
                myCommand.Parameters.AddWithValue("AcDocumentDID", AcDocumentDID);
                myCommand.Parameters.AddWithValue("AcCompanyID", AcCompanyID);
                myCommand.Parameters.AddWithValue("AcUserID", AcUserID);

                DataTable dt = new DataTable();

                SqlDataAdapter da = new SqlDataAdapter(myCommand);
                da.Fill(dt);

                if (dt.Rows.Count > 0)
                {
                    AcDocumentAsID = dt.Rows[0]["AcDocumentAsID"].ToString();
                }
                else
                {
                    AcDocumentAsID = string.Empty;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                myConnection.Close();
            }
            return AcDocumentAsID;
        }

        /// <summary>
        /// Runs the given SQL text as-is and returns all rows. Unlike the document-number helpers,
        /// it rethrows failures to the caller, and the finally block still closes the connection.
        /// </summary>
        public static DataTable OpenSQL(string SqlQuery)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());
            DataTable dt = new DataTable();

            try
            {
                myConnection.Open();

                SqlCommand myCommand = new SqlCommand(SqlQuery, myConnection);
                myCommand.CommandTimeout = 600;
                SqlDataAdapter da = new SqlDataAdapter(myCommand);
                da.Fill(dt);

                // The table is filled before the finally block closes the connection, so the
                // caller gets a fully loaded, disconnected DataTable.
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                myConnection.Close();
            }
        }


        /// <summary>
        /// Rounds an amount to the nearest 0.05 by its hundredths digit. Digits 1-2 round down to
        /// the tenth, 3-7 go to the .05 between, and 8, 9 and 0 round to the nearest tenth. For
        /// example, 1.21 gives 1.2, 1.23 and 1.26 give 1.25, and 1.28 gives 1.3.
        /// </summary>
        public static decimal RoundCent(string sValue)
        {
            int nLastDigit;
            bool bIsNegative;
            decimal dValue = Convert.ToDecimal(sValue);
            string sDecimalValue;
            decimal dNewValue;

            // Formatting to two places rounds the input first, so 1.234 becomes "1.23", whose last
            // character is the hundredths digit examined below.
            sDecimalValue = dValue.ToString("N2");

            dNewValue = 0;
            if (!Decimal.TryParse(sDecimalValue, out dNewValue))
            {
                return 0;
            }

            // The sign is removed and restored after rounding so negative amounts round the same
            // way as positive ones: -1.23 gives -1.25.
            if (dNewValue < 0)
            {
                bIsNegative = true;
                dNewValue = dNewValue * -1;
            }
            else
            {
                bIsNegative = false;
            }

            nLastDigit = Convert.ToInt32(sDecimalValue.Substring(sDecimalValue.Length - 1, 1));

            if (nLastDigit > 0 & nLastDigit <= 2)
            {
                if (bIsNegative == true)
                {
                    return RoundValue(dNewValue, 1) * -1;
                }
                else
                {
                    return RoundValue(dNewValue, 1);
                }

            }
            if (nLastDigit >= 3 & nLastDigit <= 4)
            {
                if (bIsNegative == true)
                {
                    return (RoundValue(dNewValue, 1) + 0.05m) * -1;
                }
                else
                {
                    return RoundValue(dNewValue, 1) + 0.05m;
                }
            }
            if (nLastDigit >= 5 & nLastDigit <= 7)
            {
                if (bIsNegative == true)
                {
                    return (RoundValue(dNewValue, 1) - 0.05m) * -1;
                }
                else
                {
                    return RoundValue(dNewValue, 1) - 0.05m;
                }
            }
            if (bIsNegative == true)
            {
                return RoundValue(dNewValue, 1) * -1;
            }
            else
            {
                return RoundValue(dNewValue, 1);
            }
        }

        /// <summary>
        /// Rounds half away from zero to nDigits decimals by adding 0.5 to the scaled magnitude and
        /// flooring: RoundValue(2.45, 1) is floor(24.5 + 0.5) / 10 = 2.5, and -2.45 gives -2.5.
        /// </summary>
        public static decimal RoundValue(decimal nValue, int nDigits)
        {
            // Scale factor of 10 to the power nDigits, computed through double and cast back to
            // decimal; nDigits 1 gives 10.
            decimal dDiv = (decimal)Math.Pow(10d, (double)nDigits);
            if (nValue < 0)
            {
                nValue = nValue * -1;
                return Math.Floor(nValue * dDiv + 0.5M) / dDiv * -1;
            }
            else
            {
                return Math.Floor(nValue * dDiv + 0.5M) / dDiv;
            }
        }
    }
}
