// Stand-in for BarcodeScanner.Mobile.XamarinForms CameraView: the camera is a device, so the view
// holds an Entry, and the code typed there (on Completed) is raised as OnDetected with one result.
using System;
using System.Collections.Generic;
using BarcodeScanner.Mobile.Core;
using Xamarin.Forms;

namespace BarcodeScanner.Mobile.XamarinForms
{
    public class CameraView : ContentView
    {
        public static readonly BindableProperty TorchOnProperty =
            BindableProperty.Create(nameof(TorchOn), typeof(bool), typeof(CameraView), false);

        /// <summary>
        /// Kept as a value; there is no torch.
        /// </summary>
        public bool TorchOn
        {
            get { return (bool)GetValue(TorchOnProperty); }
            set { SetValue(TorchOnProperty, value); }
        }

        /// <summary>
        /// Kept as a value; there is no vibration.
        /// </summary>
        public bool VibrationOnDetected { get; set; }

        /// <summary>
        /// Kept as a value; there is no camera.
        /// </summary>
        public float RequestedFPS { get; set; }

        public event EventHandler<OnDetectedEventArg> OnDetected;

        public CameraView()
        {
            var code = new Entry { Placeholder = "Barcode" };
            code.Completed += (s, e) => OnDetected?.Invoke(this, new OnDetectedEventArg
            {
                BarcodeResults = new List<BarcodeResult> { new BarcodeResult { DisplayValue = code.Text } }
            });
            Content = code;
        }
    }
}
