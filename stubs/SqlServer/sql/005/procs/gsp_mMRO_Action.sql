-- gsp_mMRO_Action(@OverrideTaskID): the actions of an override task, with the device and controller each acts on.
SELECT a.ContDeviceID AS contDeviceID, a.DeviceID, d.Caption AS DeviceCaption, a.target_type, a.target_number, a.temp_acr_mode, a.cfg_cmnd,
    a.oaCommandID, a.seconds, a.mCmd_No_MRO, a.action_details, a.mComment, a.OverrideActionID
FROM mOverrideAction a JOIN Devices d ON d.DeviceID = a.DeviceID WHERE a.OverrideTaskID = @OverrideTaskID ORDER BY a.OverrideActionID;
