/*
 * Declares opening a file by path, optionally with a type string.
 */
using System;

namespace Midavo.Mobile.Extensions.Interfaces
{
    public interface IOpenFile
    {
        void OpenFile(string File);

        void OpenFile(string File, string Type);
    }
}
