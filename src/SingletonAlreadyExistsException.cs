using System;

namespace Bellanor.Core
{
    /// <summary>
    /// Thrown by KoSingletonBase when a second instance of a singleton type is constructed.
    /// </summary>
    public class SingletonAlreadyExistsException : Exception
    {
        public SingletonAlreadyExistsException(Type singletonType)
            : base(string.Format("An instance of singleton `{0}` already exists", singletonType))
        {
        }
    }
}
