/*
 * Kinds of chunk recognised in audio data: list chunks and RIFF chunks.
 */
using System.Collections.Generic;

namespace OpenNETCF.Multimedia.Audio
{
    enum ChunkType
    {
        List,
        Riff
        
    }
}
