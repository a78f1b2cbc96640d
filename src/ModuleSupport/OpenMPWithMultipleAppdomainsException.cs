/*
 * Exception type with a parameterless constructor and the serialization constructor needed to
 * rebuild it from serialized data.
 */
namespace ModuleSupport
{
	using System;
	using System.Runtime.Serialization;

    [Serializable]
    class OpenMPWithMultipleAppdomainsException: System.Exception
    {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base( info, context)
        {
            
        }

        public OpenMPWithMultipleAppdomainsException(){}
    }
}
