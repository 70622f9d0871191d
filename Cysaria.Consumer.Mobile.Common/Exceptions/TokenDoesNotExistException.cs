/*
 * Exception type that adds no members of its own to those of Exception.
 */
using System;

namespace Cysaria.Consumer.Mobile.Common.Exceptions
{
    public class TokenDoesNotExistException : Exception
    {
    }
}
