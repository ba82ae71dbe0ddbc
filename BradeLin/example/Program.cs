/*
 * Runs the validation guards, a connection check against an in-memory SQLite database, an
 * AsyncResult2 completed from a two-thread pool, indented output, the local network queries and an
 * SMTP send in turn, writing each result to the console. The IsGreaterThanZero call is made to
 * fail, and it and any mail failure are caught and printed, so neither ends the run. In the pool
 * step a background thread completes the result while the main thread waits on the result's handle
 * before reading Response.
 */
using System;
using System.IO;
using System.Threading;
using BradeLin;
using BradeLin.Async;
using BradeLin.Email;
using BradeLin.Net;
using BradeLin.Validation;
using Microsoft.Data.Sqlite;

namespace BradeLin.Example
{
    /// <summary>
    /// Calls each part of the library once and prints what comes back. The mail step needs an SMTP
    /// listener on this machine's port 25 (see README.md).
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // BasicConfigurator attaches a console appender to log4net's root logger, so log
            // output appears beside the printed lines.
            log4net.Config.BasicConfigurator.Configure();

            // "public" has 6 characters, within the maximum of 32, so the guard hands the string
            // back and the line prints "Validate: public".
            Console.WriteLine("Validate: " + Validate.String.BoundsNotExceeded("public", 32, "community"));
            try
            {
                // Zero is not greater than zero, so this throws ArgumentOutOfRangeException; only
                // its message reaches the console.
                Validate.Int.IsGreaterThanZero(0, "timeout");
            }
            catch (ArgumentOutOfRangeException ex)
            {
                Console.WriteLine("Validate: " + ex.Message);
            }

            // An in-memory data source needs no file, so the connection opens and the same string
            // comes back.
            Console.WriteLine("ConnectionWillOpen: " + Validate.DB.ConnectionWillOpen<SqliteConnection>("Data Source=:memory:"));

            using (CustomThreadPool pool = new CustomThreadPool(2))
            {
                // The callback receives the finished result and prints its IsCompleted flag; the
                // null is the state object.
                AsyncResult2<string, string> result = new AsyncResult2<string, string>(
                    r => Console.WriteLine("Callback: completed " + r.IsCompleted), null);
                // RequestState is set before the item is queued, so the worker thread reads "walk"
                // and not null.
                result.RequestState = "walk";
                // CompleteResponse stores the text as Response, signals AsyncWaitHandle and runs
                // the callback; the tests expect pool threads to be background threads, so the
                // text ends in True.
                pool.QueueUserWorkItem(s => result.CompleteResponse(result.RequestState + " done on a background thread: " + Thread.CurrentThread.IsBackground), null);
                // Without this wait Response could be read before the worker has stored it.
                result.AsyncWaitHandle.WaitOne();
                Console.WriteLine("AsyncResult2: " + result.Response);
            }
            // Gives the disposed pool's threads time to log their interrupt.
            Thread.Sleep(200);

            StringWriter text = new StringWriter();
            IndentedTextWriter writer = new IndentedTextWriter(text);
            // Levels 0, 1 and 2 start their lines at 0, 5 and 10 spaces, five per level.
            writer.WriteLine(0, "system");
            writer.WriteLine(1, "sysDescr");
            writer.WriteLine(2, "1.3.6.1.2.1.1.1.0");
            Console.Write(text.ToString());

            Console.WriteLine("GetLocalIp: " + Utilities.GetLocalIp());
            Console.WriteLine("GetMacAddresses: " + string.Join(", ", Utilities.GetMacAddresses()));

            try
            {
                // With a listener on localhost the call returns 1; without one the SmtpException
                // reaches the catch below.
                Console.WriteLine("SendMail: " + new EmailService("localhost").SendMail(
                    "browser@example.org", "admin@example.org", "ops@example.org", "Walk finished", "The walk of 1.3.6.1.2.1.1 is done."));
            }
            catch (Exception ex)
            {
                Console.WriteLine("SendMail failed: " + ex.Message);
            }
        }
    }
}
