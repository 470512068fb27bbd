/*
 * Answers each HTTP request by choosing one of three SendToPrinotra jobs from the job query value,
 * parsing the values that job needs, and writing the int it returns as plain text. Any other job
 * value, including none, gets status 400 and a short message.
 */
using System;
using System.Web;

namespace IxriDor
{
    /// <summary>
    /// The start: ?job=RmNum, ?job=ResStatus&amp;type=N or ?job=TransUpdate&amp;register=R[&amp;date=D]
    /// runs that job of SendToPrinotra and writes back the int it returns.
    /// </summary>
    public class Send : IHttpHandler
    {
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            string job = context.Request["job"];
            int result;
            if (job == "RmNum")
                result = new SendToPrinotra().SendRmNum();
            else if (job == "ResStatus")
                result = new SendToPrinotra().ResStatus(Int32.Parse(context.Request["type"]));
            else if (job == "TransUpdate")
                result = new SendToPrinotra().TransUpdate(context.Request["date"], Int32.Parse(context.Request["register"]));
            else
            {
                context.Response.StatusCode = 400;
                context.Response.Write("Unknown job: " + job);
                return;
            }
            context.Response.ContentType = "text/plain";
            context.Response.Write(result);
        }
    }
}
