/*
 * Contract for types that serialize themselves into a caller-supplied BinaryWriter.
 */
using System.IO;

namespace PELMEDEX.ThinBridge
{
    public interface IBinaryWriterStreamer
    {
        void ToStream(BinaryWriter writer);
    }
}
