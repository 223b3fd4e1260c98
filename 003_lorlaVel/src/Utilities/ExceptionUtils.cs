/*
 * Classifies exceptions. One method strips the "Exception" suffix from a type name; the other
 * decides whether a failure is worth retrying by checking, in order, known types, the type name,
 * ApiException codes, "Timeout" in messages and WebException status.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using lorlaVel.Connectors;

namespace lorlaVel.Utilities
{
    public static class ExceptionUtils
    {
        public static string GetBaseExceptionName(Exception ex)
        {
            var name = ex.GetType().Name;
            // Case-insensitive and cut from the last occurrence onward: "BatchNotFoundException"
            // gives "BatchNotFound", and a name with no match is returned whole.
            var index = name.LastIndexOf("Exception", StringComparison.InvariantCultureIgnoreCase);
            if (index < 0)
                return name;

            return name.Remove(index);
        }

        public static bool IsTransient(Exception ex)
        {
            if (ex is TransientException) return true;
            if (ex is QuotaExceededException) return true;
            // Checks only one level of nesting.
            if (ex.InnerException != null && ex.InnerException is TransientException) return true;
            if (ex is TaskCanceledException) return true;
          

            if (ex.GetType().Name.Contains("UpdateConcurrency"))
            {
                return true;
            }
            // An ApiException is decided by its Code alone and never reaches the message and
            // WebException checks below.
            if (ex is ApiException apiEx)
            {
                if (apiEx.Code.Contains("Transient") ||
                    apiEx.Code.Contains("NotReady") ||
                    apiEx.Code.Contains("QuotaExceeded") ||
                    apiEx.Code.Contains("UpdateConcurrency")) return true;
                else
                    return false;
            }
            

            // Case-sensitive substring match, on the message and the direct inner message only.
            if (ex.Message.Contains("Timeout") || ex.InnerException?.Message.Contains("Timeout") == true)
            {
                return true;
            }

            var wex = ex as WebException;
            // Falls back to the inner exception when the outer one is not a WebException; any
            // status other than the four listed counts as permanent.
            if (wex == null && ex.InnerException != null)
                wex = ex.InnerException as WebException;
            if (wex != null)
            {
                return new[]
                {
                    WebExceptionStatus.ConnectionClosed,
                    WebExceptionStatus.Timeout,
                    WebExceptionStatus.ConnectFailure,
                    WebExceptionStatus.RequestCanceled
                }.Contains(wex.Status);
            }
            return false;
        }
    }
}
