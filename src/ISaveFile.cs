/*
 * Asynchronously saves a byte array under a given filename and returns a string.
 */
using System;
using System.Threading.Tasks;

namespace LanleRa
{
    public interface ISaveFile
    {
        Task<string> SaveFiles(String filename, byte[] bytes);
    }
}
