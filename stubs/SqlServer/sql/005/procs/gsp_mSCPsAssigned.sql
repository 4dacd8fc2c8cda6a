-- gsp_mSCPsAssigned(@mCIMportDeviceID): the installed controllers (SCPs) assigned to an mCIM port.
SELECT DeviceID AS smsDeviceID, scpDeviceVer, scpDeviceId, scpSerialNo FROM Controller WHERE PortDeviceID = @mCIMportDeviceID AND Installed = 1;
