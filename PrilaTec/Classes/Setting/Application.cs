/*
 * Groups the app options into per-feature objects. Each property reads and writes
 * Xamarin.Essentials Preferences directly, under a key built as the class name, a dot, and the
 * property name. Application creates the picking, packing, material request and directory groups
 * on first access and reuses them afterwards. Setters that call RaisePropertyChanged notify
 * bindings, while setters that only write the preference do not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Midavo.Extensions;
using Prism.Mvvm;
using Xamarin.Essentials;

namespace PrilaTec.Classes.Setting
{
    public class Application : BindableBase
    {
        private ApplicationPicking _Picking;
        /// <summary>
        /// Created on first read and kept, so every caller shares one instance per Application
        /// object.
        /// </summary>
        public ApplicationPicking Picking => _Picking ?? (_Picking = new ApplicationPicking());

        private ApplicationPacking _Packing;
        public ApplicationPacking Packing => _Packing ?? (_Packing = new ApplicationPacking());

        private ApplicationMaterialRequest _MaterialRequest;
        public ApplicationMaterialRequest MaterialRequest => _MaterialRequest ?? (_MaterialRequest = new ApplicationMaterialRequest());

        private Direcotries _Direcotries;
        public Direcotries Direcotries => _Direcotries ?? (_Direcotries = new Direcotries());

        /// <summary>
        /// Stored under "Application.UserCameraToScan"; defaults to false when unset.
        /// </summary>
        public bool UserCameraToScan { get => Preferences.Get($"{nameof(Application)}.{nameof(UserCameraToScan)}", false); set => Preferences.Set($"{nameof(Application)}.{nameof(UserCameraToScan)}", value); }

        public bool HideKeyboard { get => Preferences.Get($"{nameof(Application)}.{nameof(HideKeyboard)}", false); set => Preferences.Set($"{nameof(Application)}.{nameof(HideKeyboard)}", value); }

    }


    public class ApplicationPicking: BindableBase
    {

        #region "Picking"

        public bool NonExistentProduct { get => Preferences.Get($"{nameof(ApplicationPicking)}.{nameof(NonExistentProduct)}", false); set => Preferences.Set($"{nameof(ApplicationPicking)}.{nameof(NonExistentProduct)}", value); }

        public bool ExceedingQuanty { get => Preferences.Get($"{nameof(ApplicationPicking)}.{nameof(ExceedingQuanty)}", false); set => Preferences.Set($"{nameof(ApplicationPicking)}.{nameof(ExceedingQuanty)}", value); }

        /// <summary>
        /// Unlike the other flags in this group, this one defaults to true.
        /// </summary>
        public bool PrintMaterialList { get => Preferences.Get($"{nameof(ApplicationPicking)}.{nameof(PrintMaterialList)}", true); set => Preferences.Set($"{nameof(ApplicationPicking)}.{nameof(PrintMaterialList)}", value); }


        /// <summary>
        /// The Description texts are the labels kept with each value.
        /// </summary>
        public enum ComponentOutputDocEnum
        {
            [Description("Desativado")]
            Disabled = 0,
            [Description("Adicionados manualmente")]
            OnlyManualAdded = 1,
            [Description("Todos")]
            All = 2,
        }
        protected IList<KeyValuePair<string, ComponentOutputDocEnum>> _ComponentOutputDocList;

        public IList<KeyValuePair<string, ComponentOutputDocEnum>> ComponentOutputDocList => _ComponentOutputDocList;

        /// <summary>
        /// Returns All without reading any stored preference.
        /// </summary>
        public ComponentOutputDocEnum ComponentOutputDoc_Type => ComponentOutputDocEnum.All;

        /// <summary>
        /// The value is upper-cased before it is stored, so "ab" is read back as "AB". Bindings are
        /// then notified.
        /// </summary>
        public string ComponentOutputDoc_Serie { get => Preferences.Get($"{nameof(ApplicationPicking)}.{nameof(ComponentOutputDoc_Serie)}", ""); set { Preferences.Set($"{nameof(ApplicationPicking)}.{nameof(ComponentOutputDoc_Serie)}", value?.ToUpper()); RaisePropertyChanged(nameof(ComponentOutputDoc_Serie)); } }

        /// <summary>
        /// Upper-cased before it is stored, in the same way as ComponentOutputDoc_Serie.
        /// </summary>
        public string ComponentOutputDoc_Subject { get => Preferences.Get($"{nameof(ApplicationPicking)}.{nameof(ComponentOutputDoc_Subject)}", ""); set { Preferences.Set($"{nameof(ApplicationPicking)}.{nameof(ComponentOutputDoc_Subject)}", value?.ToUpper()); RaisePropertyChanged(nameof(ComponentOutputDoc_Subject)); } }

        #endregion


        public ApplicationPicking()
        {
            // The list is built once per instance from the enum, and ComponentOutputDocList
            // returns this same list.
            _ComponentOutputDocList = EnumExtensions.GetValues<ComponentOutputDocEnum>();
        }
    }

    public class ApplicationPacking: BindableBase
    {
        /// <summary>
        /// Stored exactly as given, unlike the picking serie and subject, which are upper-cased.
        /// </summary>
        public string Serie { get => Preferences.Get($"{nameof(ApplicationPacking)}.{nameof(Serie)}", ""); set { Preferences.Set($"{nameof(ApplicationPacking)}.{nameof(Serie)}", value); RaisePropertyChanged(nameof(Serie)); } }

        /// <summary>
        /// This flag and the two below default to false and raise no change notification.
        /// </summary>
        public bool ClearPhotoOnSync { get => Preferences.Get($"{nameof(ApplicationPacking)}.{nameof(ClearPhotoOnSync)}", false); set => Preferences.Set($"{nameof(ApplicationPacking)}.{nameof(ClearPhotoOnSync)}", value); }

        public bool AllowExceedQuantities { get => Preferences.Get($"{nameof(ApplicationPacking)}.{nameof(AllowExceedQuantities)}", false); set => Preferences.Set($"{nameof(ApplicationPacking)}.{nameof(AllowExceedQuantities)}", value); }

        public bool AllowCloseDoc { get => Preferences.Get($"{nameof(ApplicationPacking)}.{nameof(AllowCloseDoc)}", false); set => Preferences.Set($"{nameof(ApplicationPacking)}.{nameof(AllowCloseDoc)}", value); }
    }

    public class ApplicationMaterialRequest: BindableBase
    {
        /// <summary>
        /// All four values are stored verbatim, default to an empty string, and notify bindings
        /// after they are saved.
        /// </summary>
        public string SerieEntry { get => Preferences.Get($"{nameof(ApplicationMaterialRequest)}.{nameof(SerieEntry)}", ""); set { Preferences.Set($"{nameof(ApplicationMaterialRequest)}.{nameof(SerieEntry)}", value); RaisePropertyChanged(nameof(SerieEntry)); } }

        public string SubjectEntry { get => Preferences.Get($"{nameof(ApplicationMaterialRequest)}.{nameof(SubjectEntry)}", ""); set { Preferences.Set($"{nameof(ApplicationMaterialRequest)}.{nameof(SubjectEntry)}", value); RaisePropertyChanged(nameof(SubjectEntry)); } }

        public string SerieOutput { get => Preferences.Get($"{nameof(ApplicationMaterialRequest)}.{nameof(SerieOutput)}", ""); set { Preferences.Set($"{nameof(ApplicationMaterialRequest)}.{nameof(SerieOutput)}", value); RaisePropertyChanged(nameof(SerieOutput)); } }

        public string SubjectOutput { get => Preferences.Get($"{nameof(ApplicationMaterialRequest)}.{nameof(SubjectOutput)}", ""); set { Preferences.Set($"{nameof(ApplicationMaterialRequest)}.{nameof(SubjectOutput)}", value); RaisePropertyChanged(nameof(SubjectOutput)); } }
    }
}
