-- gsp_AssaInsertDoorUpdate(out @AssaDoorUpdateID, @SerialNumber, @AccessPointID, @Online, @Confirmed, @SyncStatus, @LastSeen, @LastCommunicationError):
-- stores a door (access point) update received from the DSR.
INSERT INTO AssaDoorUpdate (SerialNumber, AccessPointID, Online, Confirmed, SyncStatus, LastSeen, LastCommunicationError, ReceivedDateTime)
    VALUES (trim(@SerialNumber), @AccessPointID, @Online, @Confirmed, @SyncStatus, @LastSeen, @LastCommunicationError, GETDATE());
SELECT last_insert_rowid() AS [@AssaDoorUpdateID];
