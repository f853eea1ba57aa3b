using System.ComponentModel;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// Picking states; the numbers are stored on the device and pages compare the names.
    /// </summary>
    public enum PickingStatusEnum
    {
        [Description("Pendente")]
        Pending = 0,
        [Description("Parcial")]
        Partial = 100,
        [Description("Finalizado")]
        Ready = 10000,
    }
}
