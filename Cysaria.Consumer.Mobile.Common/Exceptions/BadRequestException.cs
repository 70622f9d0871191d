/*
 * Thrown by DataService when a request fails with HTTP 400; it carries no message of its own.
 */
using System;

namespace Cysaria.Consumer.Mobile.Common.Exceptions
{
    public class BadRequestException : Exception
    {
    }
}
