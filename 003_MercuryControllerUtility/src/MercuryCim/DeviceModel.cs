using Mercury.ScpdNet.Wrapper;

namespace MercuryCim
{
    /// <summary>Controller models by the device_ver of their ID report (ScpIdList.ScpModelName).</summary>
    public enum DeviceModel
    {
        SCP = SCPDLL.DVC_REV_P,
        SCP_C = SCPDLL.DVC_REV_C,
        SCP_E = SCPDLL.DVC_REV_E,
        SCP_AES = SCPDLL.DVC_REV_P_AES,
        SCP_C_AES = SCPDLL.DVC_REV_C_AES,
        SCP_E_AES = SCPDLL.DVC_REV_E_AES,
        EP2500 = SCPDLL.DVC_REV_E2500,
        EP1502_PIM = SCPDLL.DVC_REV_EP1502,
        // no driver constant names these: numbered after the ones above
        VMRC_2 = SCPDLL.DVC_REV_EP1501 + 1,
        /// <summary>
        /// Each following member is one more than the last, so VMRC_5A equals DVC_REV_EP1501 + 5.
        /// Reordering these members changes their values.
        /// </summary>
        VMRC_1,
        M5_IC,
        EP4502,
        VMRC_5A
    }
}
