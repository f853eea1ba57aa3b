// Stand-in for BarcodeScanner.Mobile: the codes a CameraView detected.
using System;
using System.Collections.Generic;

namespace BarcodeScanner.Mobile.Core
{
    public class OnDetectedEventArg : EventArgs
    {
        public List<BarcodeResult> BarcodeResults { get; set; }
    }

    public class BarcodeResult
    {
        public string DisplayValue { get; set; }
    }
}
