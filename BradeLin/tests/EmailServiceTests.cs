/*
 * Checks EmailService against a netDumbster SMTP server on loopback port 25. xUnit creates a new
 * class instance for each test, so each test gets a server built by the field initializer and
 * stopped by Dispose. The tests cover the delivered addresses, Cc header, subject and body, the
 * absence of a Cc for null or empty input, and an SMTP failure reaching the caller.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Mail;
using BradeLin.Email;
using netDumbster.smtp;
using Xunit;

namespace BradeLin.Tests
{
    public class EmailServiceTests : IDisposable
    {
        private SimpleSmtpServer _server = Configuration.Configure().WithAddress(IPAddress.Loopback).WithPort(25).Build();

        public void Dispose()
        {
            _server.Stop();
        }

        [Fact]
        public void SendMailDeliversOverSmtp()
        {
            Assert.Equal(1, new EmailService("localhost").SendMail("from@example.org", "to@example.org", "cc@example.org", "Walk done", "42 variables"));
            SmtpMessage mail = _server.ReceivedEmail.Single();
            Assert.Equal("from@example.org", mail.FromAddress.Address);
            Assert.Equal("to@example.org", mail.ToAddresses.Single().Address);
            Assert.Equal("cc@example.org", mail.Headers["Cc"]);
            Assert.Equal("Walk done", mail.Subject);
            // The body is trimmed because the received body data can carry a trailing line break.
            Assert.Equal("42 variables", mail.MessageParts[0].BodyData.Trim());
        }

        [Fact]
        public void NullOrEmptyCcAddsNoCc()
        {
            EmailService service = new EmailService("localhost");
            service.SendMail("from@example.org", "to@example.org", null, "a", "b");
            service.SendMail("from@example.org", "to@example.org", "", "a", "b");
            Assert.Equal(2, _server.ReceivedEmailCount);
            // A null Cc header means the message was sent with no Cc at all.
            Assert.All(_server.ReceivedEmail, m => Assert.Null(m.Headers["Cc"]));
        }

        [Fact]
        public void FailureReachesTheCaller()
        {
            // The server is stopped first, so the connection to localhost fails and SendMail is
            // expected to throw instead of returning.
            _server.Stop();
            Assert.Throws<SmtpException>(() => new EmailService("localhost").SendMail("from@example.org", "to@example.org", null, "a", "b"));
        }
    }
}
