/*
 * Builds storage paths from the local application data folder, with photos under its Photos
 * subfolder. Paths are recomputed on every read, and no folder is created here.
 */
using System;
using System.IO;
using Prism.Mvvm;

namespace PrilaTec.Classes.Setting
{
    public class Direcotries: BindableBase
    {
        string _PersonalFolder => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        public string ApplicationFolder => _PersonalFolder;

        public string Photos => Path.Combine(ApplicationFolder, "Photos");
    }
}
