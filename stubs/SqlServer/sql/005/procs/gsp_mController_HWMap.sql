-- gsp_mController_HWMap(@scpDeviceId, @scpDeviceVersion, @scpSerialNo, @CH_SUM_IN, @HW_SUM_IN): the hardware map of a controller, 22
-- result sets in this order: SIOPort, SIO, AccessDBSpec, Inputs, MonitorPoints, Outputs, ControlPoints, Readers, Areas, ACRs,
-- ForcedOpenMask, CardFormats, Holidays, Timezones, AROs, ElevatorAROs, EventTriggers, ActionItems, ElevatorAccessLevelSpec,
-- ElevatorAccessLevels, AccessLevels, CardRecs. Out: @HW_SUM_OUT (checksum of the SIO ports and SIOs: a change needs a memory reset),
-- @CH_SUM_OUT (checksum of the rest, sent without a reset), @lastRecordedSerNum (none kept here), @ErrorMessage.
SELECT DeviceID AS [@cont] FROM Controller WHERE scpDeviceId = @scpDeviceId AND scpDeviceVer = @scpDeviceVersion AND scpSerialNo = @scpSerialNo;
SELECT 1 AS [@RETURN_VALUE], 'Controller ' || @scpDeviceId || '/' || @scpDeviceVersion || '/' || @scpSerialNo || ' undefined' AS [@ErrorMessage]
    WHERE @cont IS NULL;
SELECT CAST(1 + (SELECT total(SioPortNo * 3 + PhysicalPortNo * 5 + BaudRate * 7 + ReplyTime * 11 + Protocol * 13 + Dialect * 17) FROM mSIOPort
        WHERE ContDeviceID = @cont) + (SELECT total(SioNo * 3 + nInputs * 5 + nOutputs * 7 + nReaders * 11 + model * 13 + SioPortNo * 17
        + commAddress * 19 + flags * 23 + channel_out * 29 + channel_in * 31) FROM mSIO WHERE ContDeviceID = @cont) AS INTEGER) AS [@HW_SUM_OUT],
    CAST(1 + (SELECT total(nCards + nAlvl * 3 + nPinDigits * 5) FROM mAccessDBSpec WHERE ContDeviceID = @cont)
        + (SELECT total(SioNo * 3 + COALESCE(InputNo, 7) * 5 + icvt_num * 7 + debounce * 11 + hold_time * 13) FROM mInputs WHERE ContDeviceID = @cont)
        + (SELECT total(MonitorNo * 3 + SioNo * 5 + InputNo * 7 + lf_code * 11 + mode * 13 + delay_entry * 17 + delay_exit * 19) FROM mMonitorPoints WHERE ContDeviceID = @cont)
        + (SELECT total(SioNo * 3 + OutputNo * 5 + mode * 7) FROM mOutputs WHERE ContDeviceID = @cont)
        + (SELECT total(cp_number * 3 + SioNo * 5 + OutputNo * 7 + dflt_pulse * 11) FROM mControlPoints WHERE ContDeviceID = @cont)
        + (SELECT total(SioNo * 3 + reader * 5 + dt_fmt * 7 + keypad_mode * 11 + led_drive_mode * 13 + osdp_flags * 17) FROM mReaders WHERE ContDeviceID = @cont)
        + (SELECT total(area_number * 3 + access_control * 5 + occ_max * 7 + area_flags * 11) FROM mAreas WHERE ContDeviceID = @cont)
        + (SELECT total(acr_number * 3 + access_cfg * 5 + unicode(rdr) * 7 + length(strk || door || rex0 || rex1) * 11 + dc_held * 13 + default_mode * 17
            + nExtFeatureType * 19 + cd_format * 23) FROM mACRs WHERE ContDeviceID = @cont)
        + (SELECT total(acr_number * 29) FROM mForcedOpenMask WHERE ContDeviceID = @cont)
        + (SELECT total(FormatNo * 3 + FacilityCode * 5 + function_id * 7 + bitsOnCard * 11 + idBits * 13) FROM mCardFormats WHERE ContDeviceID = @cont)
        + (SELECT total(julianday(HolidayStart) * 3 + julianday(HolidayStop) * 5 + type_mask) FROM mHolidays WHERE ContDeviceID = @cont)
        + (SELECT total(timezoneNo * 3 + intervals * 5 + mode * 7 + I_dayAndHolidayMasks * 11 + I_start * 13 + I_end * 17) FROM mTimezones WHERE ContDeviceID = @cont)
        + (SELECT total(aro_number * 3 + CardEnabled * 5 + proc_num * 7 + src_number * 11 + timezone * 13) FROM mAROs WHERE ContDeviceID = @cont)
        + (SELECT total(trgr_number * 3 + proc_num * 5 + src_type * 7 + src_number * 11 + tran_type * 13 + code_map * 17) FROM mEventTriggers WHERE ContDeviceID = @cont)
        + (SELECT total(trgr_number * 3 + cmdOrder * 5 + action_type * 7 + length(action_args) * 11) FROM mActionItems WHERE ContDeviceID = @cont)
        + (SELECT total(alvl_number * 3 + acr_number * 5 + tzOealNo * 7 + COALESCE(julianday(expiration), 0)) FROM mAccessLevels WHERE ContDeviceID = @cont)
        + (SELECT total(card_number * 3 + flags * 5 + issue_code * 7 + alvlCount * 11 + unicode(avlCombined) * 13 + length(avlCombined) * 17 + length(pin) * 19
            + COALESCE(julianday(dact_time), 0)) FROM mCardRecs WHERE ContDeviceID = @cont) AS INTEGER) AS [@CH_SUM_OUT],
    NULL AS [@lastRecordedSerNum] WHERE @cont IS NOT NULL;
SELECT SioPortNo, PhysicalPortNo, BaudRate, ReplyTime, Protocol, Dialect FROM mSIOPort WHERE ContDeviceID = @cont ORDER BY SioPortNo;
SELECT s.DeviceID, s.SioNo, s.nInputs, s.nOutputs, s.nReaders, s.model, s.revision, s.SioPortNo, s.channel_out, s.channel_in, s.commAddress,
    s.NoRetries, s.flags, s.nSioNextIn, s.nSioNextOut, s.nSioNextRdr, p.PhysicalPortNo, s.OemCodeConvertedFlag
    FROM mSIO s JOIN mSIOPort p ON p.ContDeviceID = s.ContDeviceID AND p.SioPortNo = s.SioPortNo WHERE s.ContDeviceID = @cont ORDER BY s.SioNo;
SELECT * FROM mAccessDBSpec WHERE ContDeviceID = @cont;
SELECT SioNo, InputNo, icvt_num, debounce, hold_time, DeviceID, ReaderDeviceID, ContactTypeID FROM mInputs WHERE ContDeviceID = @cont ORDER BY SioNo, InputNo;
SELECT MonitorNo, SioNo, InputNo, lf_code, mode, delay_entry, delay_exit, DeviceID FROM mMonitorPoints WHERE ContDeviceID = @cont ORDER BY MonitorNo;
SELECT SioNo, OutputNo, mode, DeviceID, ReaderDeviceID, RelayTypeID, floorOrd FROM mOutputs WHERE ContDeviceID = @cont ORDER BY SioNo, OutputNo;
SELECT cp_number, SioNo, OutputNo, dflt_pulse, DeviceID FROM mControlPoints WHERE ContDeviceID = @cont ORDER BY cp_number;
SELECT SioNo, reader, dt_fmt, keypad_mode, led_drive_mode, osdp_flags, ReaderDeviceID, ReaderDeviceCapacityID FROM mReaders
    WHERE ContDeviceID = @cont ORDER BY SioNo, reader;
SELECT area_number, multi_occupancy, access_control, occ_control, occ_set, occ_max, occ_up, occ_down, occ_set_spc, custodian, nAppRqRlySio,
    nAppRqRlyNum, nAppRqRlyDly, area_flags, AreaID FROM mAreas WHERE ContDeviceID = @cont ORDER BY area_number;
SELECT acr_number, access_cfg, pair_acr_number, ReaderTypeID, ReaderDeviceID, nExtFeatureType, rdr, strk, strike_t_min, strike_t_max, strike_mode,
    door, dc_held, rex0, rex1, rex_tzmask0, rex_tzmask1, altrdr, altrdr_spec, cd_format, apb_mode, apb_in, apb_to, spare, actl_flags, offline_mode,
    default_mode, default_led_mode, pre_alarm, apb_delay
    FROM mACRs WHERE ContDeviceID = @cont ORDER BY acr_number;
SELECT acr_number FROM mForcedOpenMask WHERE ContDeviceID = @cont ORDER BY acr_number;
SELECT DeviceID, FormatNo, FacilityCode, offset, function_id, flags, bitsOnCard, evenParityBits, evenParityStart, oddParityBits, oddParityStart,
    facilityCodeBits, facilityCodeStart, idBits, idStart, issueCodeBits, issueCodeStart FROM mCardFormats WHERE ContDeviceID = @cont ORDER BY FormatNo;
SELECT CAST(strftime('%Y', HolidayStart) AS INTEGER) AS [nYear:int], CAST(strftime('%m', HolidayStart) AS INTEGER) AS [nMonth:int],
    CAST(strftime('%d', HolidayStart) AS INTEGER) AS [nDay:int], extend, type_mask, HolidayStart, HolidayStop
    FROM mHolidays WHERE ContDeviceID = @cont ORDER BY HolidayStart;
SELECT timezoneNo, intervals, mode, I_dayAndHolidayMasks, I_start, I_end FROM mTimezones WHERE ContDeviceID = @cont ORDER BY timezoneNo, I_start;
SELECT aro_number, CardEnabled, DeviceID, SioNo, command, proc_num, src_type, src_number, tran_type, code_map, timezone FROM mAROs
    WHERE ContDeviceID = @cont ORDER BY aro_number;
SELECT ReaderDeviceID, floorOrd, timezoneNo, OverrideTaskID, OverrideActionID, timezoneID, AreaID FROM mElevatorAROs WHERE ContDeviceID = @cont;
SELECT trgr_number, command, proc_num, src_type, src_number, tran_type, code_map, timezone FROM mEventTriggers WHERE ContDeviceID = @cont ORDER BY trgr_number;
SELECT trgr_number, cmdOrder, action_type, action_args FROM mActionItems WHERE ContDeviceID = @cont ORDER BY trgr_number, cmdOrder;
SELECT max_elalvl, max_floors FROM mElevatorAccessLevelSpec WHERE ContDeviceID = @cont;
SELECT ealNo, FloorOrd, timezoneNo, ReaderDeviceID, AccumFloors, AreaID, TimezoneID FROM mElevatorAccessLevels WHERE ContDeviceID = @cont ORDER BY ealNo;
SELECT alvl_number, acr_number, tzOealNo, activation, expiration FROM mAccessLevels WHERE ContDeviceID = @cont ORDER BY alvl_number, acr_number;
SELECT flags, card_number, issue_code, pin, alvlCount, avlCombined, act_time, dact_time, lockdownPassthrough FROM mCardRecs
    WHERE ContDeviceID = @cont ORDER BY card_number;
