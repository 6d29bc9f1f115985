/*
 * Exception type that only passes its message to the base Exception.
 */
using System;

public class SqliteException : Exception
{
    public SqliteException(string message) : base(message)
    {
    }
}
