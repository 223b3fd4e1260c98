/*
 * Lets a type turn itself into a Google.Protobuf IMessage.
 */
using Google.Protobuf;

namespace lorlaVel.Utilities
{
    public interface IProtoConvertible
    {
        IMessage ToProto();
    }
}
