using System.Data;

namespace MercuryCim
{
    // Kinds of work queued per SCP (see DoScpAsync); akScpFirmwareDownload is the default (0): "Following Firmware Update".
    public enum ScpAsyncActionKind { akScpFirmwareDownload, akReset, akResync, akSendAll }

    public enum ScpAsyncActionDisposition { adSend, adPend, adDiscard }

    public delegate void MercSender(short scpId, DataTable dt, bool revoke);

    // SMS status request device types (vDeviceTypeID), in the order of SMS.StatusRequestType
    public enum vDeviceType { Reader, Relay, Contact, Controller, CIM }

    // SMS entity-map source types (emSourceType) of the devices of a controller
    public enum ControllerTypes { SCP, SIO, SIOTamperInput, MP, ControlPoint, Reader, ReaderTamperContact, ReaderDoorContact, ReaderREXContact, ReaderREXAuxContact }

    // SMS RelayTypeID of an output
    public enum RelayType { Go = 1 }

    // SMS ContactTypeID of an input that belongs to a reader
    public enum DeviceTypeMap { Reader_DoorContact = 1, Reader_REXContact, Reader_REXAux }

    // ACR modes (values as the comments of StatusInterpretationAcrMode give them)
    public enum MODES { disabled = 1, normal, locked, passOnly, cardOnly, pinOnly, cardAndPin, cardOrPin }

    // ACR ap_status values told apart by AcrUnlockedCauseStr
    public enum AP_STATUS { arc = 1, timedMro }

    public enum MercuryCommands { enCC_scp_scp = 1107 }
}
