/*
 * Pulls one part out of a value string, either the text inside parentheses or the first
 * space-separated word, and logs failures and reports them as "0".
 */
using System;
using System.Linq;

namespace QuameTix.JalvirixUtils
{
    public static class V4Utils
    {
        public static string ExtractV4Value(bool getBracketsValue, string value)
        {
            var returnValue = "0";
            try
            {
                if (getBracketsValue)
                {
                    if (value.Contains("("))
                    {
                        // RemoveEmptyEntries drops an empty leading piece, so "(ON)" yields one
                        // piece and the result stays "0", while "25 (ON)" yields "25 " and "ON)".
                        var aux = value.Split(new string[] { "(" }, StringSplitOptions.RemoveEmptyEntries);
                        if(aux.Count() > 1)
                        {
                            var auxAux = aux[1];
                            // Drops the last character, the closing bracket of "ON)", giving "ON".
                            returnValue = auxAux.Substring(0, auxAux.Length - 1);
                        }
                    }
                }
                else
                {
                    // Text before the first space: "25 (ON)" gives "25".
                    returnValue = value.Split(' ')[0];
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
            }
            return returnValue;
        }

        public static string ExtractV4ValueWitDefault(bool getBracketsValue, string value , string defValue="")
        {
            try
            {
                if (getBracketsValue)
                {
                    // Unlike ExtractV4Value, this keeps the empty first piece, so "(ON)" gives
                    // "ON" here; a value without "(" throws IndexOutOfRangeException, which the
                    // catch below turns into "0".
                    var aux = value.Split('(')[1];
                    return aux.Substring(0, aux.Length - 1);
                }
                else
                {
                    return value.Split(' ')[0];
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return "0";
            }
        }
    }
    
}
