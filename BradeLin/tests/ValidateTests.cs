/*
 * Tests the Validate guards. Valid input comes back unchanged. Null or empty input gives
 * ArgumentNullException, including from BoundsNotExceeded. Text longer than its maximum gives
 * ArgumentException, and a zero maximum gives ArgumentOutOfRangeException. IsSubclassOf accepts
 * only strict subclasses. ConnectionWillOpen hands back a string that opens and wraps each opening
 * failure in an ArgumentException whose InnerException is the cause, while an empty string gives
 * ArgumentNullException.
 */
using System;
using BradeLin.Validation;
using Microsoft.Data.Sqlite;
using Xunit;

namespace BradeLin.Tests
{
    public class ValidateTests
    {
        [Fact]
        public void GuardsHandGoodValuesBack()
        {
            object value = new object();
            Assert.Same(value, Validate.Object.IsNotNull(value, "value"));
            Assert.Equal("abc", Validate.String.IsNotNullOrEmpty("abc", "s"));
            // A length equal to the maximum passes: 5 characters against a maximum of 5.
            Assert.Equal("abcde", Validate.String.BoundsNotExceeded("abcde", 5, "s"));
            Validate.Int.IsGreaterThanZero(1, "i");
            // IsNotNegative accepts zero, which IsGreaterThanZero rejects.
            Validate.Int.IsNotNegative(0, "i");
            // Passes because ArgumentNullException derives from ArgumentException.
            Validate.Object.IsSubclassOf(typeof(ArgumentNullException), typeof(ArgumentException), "t");
        }

        [Fact]
        public void NullOrEmptyThrowsArgumentNull()
        {
            // ParamName carries the name passed to the guard.
            Assert.Equal("value", Assert.Throws<ArgumentNullException>(() => Validate.Object.IsNotNull<object>(null, "value")).ParamName);
            Assert.Throws<ArgumentNullException>(() => Validate.String.IsNotNullOrEmpty(null, "s"));
            Assert.Throws<ArgumentNullException>(() => Validate.String.IsNotNullOrEmpty("", "s"));
            // The empty check fires before the length bound is looked at.
            Assert.Throws<ArgumentNullException>(() => Validate.String.BoundsNotExceeded("", 5, "s"));
        }

        [Fact]
        public void BoundsRejectLongerTextAndZeroMaximum()
        {
            // Six characters against a maximum of 5; Assert.Throws needs exactly
            // ArgumentException, not a subclass.
            Assert.Throws<ArgumentException>(() => Validate.String.BoundsNotExceeded("abcdef", 5, "s"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Validate.String.BoundsNotExceeded("a", 0, "s"));
        }

        [Fact]
        public void IntGuardsTellZeroFromNegative()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => Validate.Int.IsGreaterThanZero(0, "i"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Validate.Int.IsNotNegative(-1, "i"));
        }

        [Fact]
        public void IsSubclassOfRejectsSameAndUnrelatedTypes()
        {
            // A type does not count as its own subclass.
            Assert.Throws<ArgumentException>(() => Validate.Object.IsSubclassOf(typeof(ArgumentException), typeof(ArgumentException), "t"));
            Assert.Throws<ArgumentException>(() => Validate.Object.IsSubclassOf(typeof(string), typeof(ArgumentException), "t"));
        }

        [Fact]
        public void ConnectionWillOpenReturnsAnOpenableString()
        {
            Assert.Equal("Data Source=:memory:", Validate.DB.ConnectionWillOpen<SqliteConnection>("Data Source=:memory:"));
        }

        [Fact]
        public void ConnectionWillOpenWrapsEveryFailure()
        {
            string missing = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".db");
            // SqliteConnection rejects the unknown keyword with an ArgumentException, which the
            // guard wraps as the inner exception of its own ArgumentException.
            Assert.IsType<ArgumentException>(Assert.Throws<ArgumentException>(() => Validate.DB.ConnectionWillOpen<SqliteConnection>("Bogus Key=1")).InnerException);
            // The Guid-named file does not exist, and read-only mode will not create it, so
            // opening raises a SqliteException, which is wrapped.
            Assert.IsType<SqliteException>(Assert.Throws<ArgumentException>(() => Validate.DB.ConnectionWillOpen<SqliteConnection>("Data Source=" + missing + ";Mode=ReadOnly")).InnerException);
            Assert.Throws<ArgumentNullException>(() => Validate.DB.ConnectionWillOpen<SqliteConnection>(""));
        }
    }
}
