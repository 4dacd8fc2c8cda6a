-- gsp_mChannelDefinition(@mCIMparentDeviceID): the communication channel (mCIM port) of an mCIM host.
SELECT ipc_e_max, ipc_poll_delay, ipc_offline_time, DeviceID, cType, cPort, Installed FROM mCIMPort WHERE ParentDeviceID = @mCIMparentDeviceID;
