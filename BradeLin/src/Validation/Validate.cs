/*
 * Argument guards grouped by subject in nested static classes, each throwing a standard argument
 * exception on failure. Most guards return the checked value, so a call can sit inline in an
 * assignment. BoundsNotExceeded builds on the string and int guards, and the database check probes
 * a real connection.
 */
using System;

namespace BradeLin.Validation
{
    public static class Validate
    {
        public static class Object
        {
            /// <summary>
            /// For a non-nullable value type the null test is never true, so only reference types
            /// and empty nullables can fail.
            /// </summary>
            public static T IsNotNull<T>(T value, string paramName)
            {
                if (value == null)
                {
                    throw new ArgumentNullException(paramName);
                }
                return value;
            }

            /// <summary>
            /// value must not be null. Type.IsSubclassOf is false when both types are the same and
            /// when baseClass is an interface, so both of those cases throw.
            /// </summary>
            public static void IsSubclassOf(Type value, Type baseClass, string paramName)
            {
                if (!value.IsSubclassOf(baseClass))
                {
                    throw new ArgumentException(
                        string.Format("Argument '{0}' expects subClass of {1} but was {2}", paramName, baseClass.Name, value.Name));
                }
            }
        }

        public static class String
        {
            /// <summary>
            /// An empty string also raises ArgumentNullException, not ArgumentException.
            /// </summary>
            public static string IsNotNullOrEmpty(string value, string paramName)
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException(paramName);
                }
                return value;
            }

            public static string BoundsNotExceeded(string value, int maxLength, string paramName)
            {
                IsNotNullOrEmpty(value, paramName);
                Validate.Int.IsGreaterThanZero(maxLength, "maxLength");
                // For example, maxLength 5 accepts "abcde" and rejects "abcdef", whose length is
                // 6; a zero or negative maxLength throws before this check.
                if (value.Length > maxLength)
                {
                    throw new System.ArgumentException(
                        string.Format("{0} length {1} is greater then allowed {2}", paramName, value.Length, maxLength));
                }
                return value;
            }
        }

        public static class Int
        {
            public static void IsGreaterThanZero(int value, string paramName)
            {
                // Zero fails here, while IsNotNegative below accepts it.
                if (value <= 0)
                {
                    throw new System.ArgumentOutOfRangeException(paramName,
                        string.Format("Param: {0} value: {1} is not greater than zero", paramName, value));

                }
            }

            public static void IsNotNegative(int value, string paramName)
            {
                if (value < 0)
                {
                    throw new System.ArgumentOutOfRangeException(paramName,
                        string.Format("Param: {0} value: {1} is negative", paramName, value));

                }
            }
        }

        public static class DB
        {
            /// <summary>
            /// Returns connection string or throws an argument exception
            /// </summary>
            /// <typeparam name="T"></typeparam>
            /// <param name="connectionString"></param>
            /// <returns></returns>
            public static string ConnectionWillOpen<T>(string connectionString) where T : System.Data.IDbConnection, new()
            {
                // This check sits outside the try, so a null or empty string raises
                // ArgumentNullException rather than the wrapped ArgumentException.
                Validate.String.IsNotNullOrEmpty(connectionString, "ConnectionString");
                try
                {
                    using (T connection = new T())
                    {
                        connection.ConnectionString = connectionString;
                        // Opening a real connection is the test itself: any provider error,
                        // including a malformed string, becomes an ArgumentException that carries
                        // the original as its inner exception.
                        connection.Open();
                        connection.Close();
                        connection.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Unable to open DB connection", ex);
                }
                return connectionString;
            }
        }
    }
}
