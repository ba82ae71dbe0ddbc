/*
 * Sends a plain message through an SmtpClient bound to the server given at construction, with one
 * sender, one recipient and an optional single CC address.
 */
using System.Net.Mail;

namespace BradeLin.Email
{
    public class EmailService
    {
        private SmtpClient _smtpClient; 

        public EmailService(string smtpServer)
        {
            _smtpClient = new SmtpClient(smtpServer);
        }

        public int SendMail(string fromAddress, string toAddress, string ccAddress, string subject, string body)
        {
                try
                {
                    MailMessage message = new MailMessage(
                        new MailAddress(fromAddress),
                        new MailAddress(toAddress));
                    message.Subject = subject;
                    message.Body = body;
                    // A null or empty CC is skipped; any other value must parse as a mail address.
                    if (ccAddress != null && ccAddress.Length > 0)
                    {
                        message.CC.Add(new MailAddress(ccAddress));
                    }
                    // Send is synchronous, so 1 is returned only after it finishes; address
                    // parsing and send errors reach the caller.
                    _smtpClient.Send(message);
                    return 1;
                }
                catch
                {
                    throw;
                }
        }
    }
}
