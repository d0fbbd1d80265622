/*
 * Exception raised when a request is refused, carrying only a message.
 */
using System;

namespace Agile.OA.Web
{
    /// <summary>
    /// 授权异常。
    /// </summary>
    public class AuthorizationException : Exception
    {
        public AuthorizationException(string message) : base(message)
        {            
        }
    }
}
