using UnityEngine;

namespace TallenorCommon.MakeupSalon
{
    /// <summary>Marks the spray nozzle inside the spa's showerhead prop.</summary>
    public class TallenorMakeupShowerhead : MonoBehaviour
    {
    }
}
