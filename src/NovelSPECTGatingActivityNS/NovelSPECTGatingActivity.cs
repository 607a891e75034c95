/*
 * Drives a detector-gated SPECT acquisition: it owns four parameter controls built for that scan
 * type, collects their values into SPECTScanParam, and hands the result to an acquisition helper.
 * Init must succeed in the base before the parameter object and controls are set up. ConfigAcqParm
 * is the single path from controls to parameters, used both when generating acquisition parameters
 * and when saving them to XML, while ReadActivityParam runs the other way. Real-time detector
 * messages update the heart-rate display and curve, and reaching the image-ready state writes
 * DICOM output under the configured share path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using NovelLogManagement;
using NovelGeneralCreatorNS;
using Google.Protobuf;
using NovelBusMessageDefine.KeyPart;
using NovelDBDefine.DTO.Scan;
using NovelDBDefine;
using NovelDBDefine.ScanDB;
using NovelBusInterface;
using NovelSPECTAcqDefine;
using NovelSPECTAcqParamControl;
using NovelSPECTAcqParamControl.Other;
using NovelSPECTScanGeneralControl;
using NovelSPECTAcqDefine.DICOM;
using NovelProtocolInterface;
using System.IO;
using NovelSPECTGatingActivityNS;
using System.Windows;
using NovelGeneralAcqActivityNS;
using NovelImageInterface;
using NovelSPECTAcqParamControl.MainParamCtrls;
using NovelSPECTAcqParamControl.BreatheControl;
using NovelSPECTAcqParamControl.GatingParamCtrls;

namespace NovelSPECTGatingActivityNS
{
    public class NovelSPECTGatingActivity : NovelSPECTScanGeneralActivity<NovelGatedScanParam>, INovelSPECTScanWidgetCommandOwner, INovelImageViewControllerEvent
    {
        /// <summary>
        /// All four controls are built for SPECT_TYP_DETECTORGATED, the same type ScanActivityType
        /// reports, and are registered with the base in Init.
        /// </summary>
        private OtherControl othercontrol = new OtherControl(NovelSPECTAcqDefine.NovelScanType.SPECT_TYP_DETECTORGATED);

        private AcqMainCtrl mainScanParamControl = new AcqMainCtrl(NovelSPECTAcqDefine.NovelScanType.SPECT_TYP_DETECTORGATED);

        private GatingParamControl gatingParamControl = new GatingParamControl(NovelSPECTAcqDefine.NovelScanType.SPECT_TYP_DETECTORGATED);

        private ScanAdvanceSettingControl advanceSettingControl = new ScanAdvanceSettingControl(NovelSPECTAcqDefine.NovelScanType.SPECT_TYP_DETECTORGATED);

        /// <summary>
        /// Heartbeat-per-minute values appended from every real-time image message; it is private
        /// and nothing here clears it, so each redraw covers all values received since the activity
        /// was created.
        /// </summary>
        List<UInt64> _ShowCurve = new List<UInt64>();

        public NovelSPECTGatingActivity()
        {
        }

        /// <summary>
        /// A non-zero code from the base is returned as is and leaves the parameter object and
        /// controls unset; on 0 a fresh NovelGatedScanParam replaces any earlier one.
        /// </summary>
        public override int Init()
        {
            int ret = base.Init();
            if (ret == 0)
            {
                SPECTScanParam = new NovelGatedScanParam();
                SPECTScanParam.genenralScanParam.eScanType = NovelSPECTAcqDefine.NovelScanType.SPECT_TYP_DETECTORGATED;
                _ActivityPanel = null;
                AddScanParamControl(mainScanParamControl);
                AddScanParamControl(othercontrol);
                AddScanParamControl(advanceSettingControl);
                AddScanParamControl(gatingParamControl);
                SetTitle("门控采集");
            }
            return ret;
        }

        /// <summary>
        /// Missing sub-objects are created first because each GetParams call below receives them by
        /// ref.
        /// </summary>
        private void ConfigAcqParm()
        {
            if (SPECTScanParam.detectorImageParam == null)
                SPECTScanParam.detectorImageParam = new NovelDetectorImaging();
            if (SPECTScanParam.gatedParam == null)
                SPECTScanParam.gatedParam = new NovelGatedParam();
            if (SPECTScanParam.genenralScanParam == null)
                SPECTScanParam.genenralScanParam = new NovelGeneralScanParam();
            if (SPECTScanParam.locationScanParam == null)
                SPECTScanParam.locationScanParam = new NovelScanLocationParam();

            // Both activity and series names take the display name, so the series is named after
            // the activity.
            SPECTScanParam.genenralScanParam.strActivityName = this.ActivityDisplayName;
            SPECTScanParam.genenralScanParam.strSeriesName = this.ActivityDisplayName;

            // Set on each call rather than only in Init, since ReadActivityParam can swap in a
            // deserialized object.
            SPECTScanParam.genenralScanParam.eScanType = NovelSPECTAcqDefine.NovelScanType.SPECT_TYP_DETECTORGATED;
            mainScanParamControl.AcqMain.GetParams(ref SPECTScanParam.locationScanParam, ref SPECTScanParam.detectorImageParam, ref SPECTScanParam);
            othercontrol.GetParams(ref SPECTScanParam.locationScanParam, ref SPECTScanParam.detectorImageParam);
            advanceSettingControl.GetParams(ref SPECTScanParam.genenralScanParam);
            gatingParamControl.GetParams(ref SPECTScanParam.gatedParam);
        }

        /// <summary>
        /// Refreshes SPECTScanParam from the controls first so the request reflects the current
        /// screen values, then lets the helper fill acqParam and returns its success flag.
        /// </summary>
        protected override bool GenerateAcqParam(ref NmScanEntireProtoParam acqParam)
        {
            ConfigAcqParm();

            return NovelSPECTAcqParamHelper.Instance.SetStaticGatingAcqParam(SPECTScanParam, ref acqParam);
        }
        /// <summary>
        /// Matches the name NovelGFCreator accepts in CreateObject.
        /// </summary>
        public override string ActivityName
        {
            get
            {
                return "NovelSPECTGatingActivity";
            }
        }

        public override NovelSPECTAcqDefine.NovelScanType ScanActivityType
        {
            get
            {
                return NovelSPECTAcqDefine.NovelScanType.SPECT_TYP_DETECTORGATED;
            }
        }


        /// <summary>
        /// The base handles the message first; only Detector_RealTimeImage_Event is used here, its
        /// payload parsed as a protobuf CommonRealTimeImage.
        /// </summary>
        public override void OnReceiveBusMessage(string messageID, BusMessage message)
        {
            base.OnReceiveBusMessage(messageID, message);
            if (messageID == "Detector_RealTimeImage_Event")
            {
                var realTimeImage = CommonRealTimeImage.Parser.ParseFrom(message.pData);
                //实时心率
                gatingParamControl.TimeHeartNum.Text = realTimeImage.FHeartbeatRate.ToString();
                foreach (var item in realTimeImage.VecCursOfHearBeatsPerMin)
                {
                    _ShowCurve.Add(item);
                }

                // Each message redraws the whole stored curve, each point labelled by its position.
                gatingParamControl.barHeartChar.AxisModels.Clear();
                // Example: a first message with three values draws points labelled 0 to 2; a
                // second with two more redraws five points labelled 0 to 4.
                int index = 0;
                foreach (var avRecord in _ShowCurve)
                {
                    BarCharCtrl.PointDataModel pointDataModel = new BarCharCtrl.PointDataModel();
                    pointDataModel.DisName = (index++).ToString();
                    pointDataModel.Value = avRecord;
                    gatingParamControl.barHeartChar.AxisModels.Add(pointDataModel);
                }
            }
           
        }
        /// <summary>
        /// No custom panel commands are handled; every ID returns 0.
        /// </summary>
        public override int OnCustomPanelCommand(string strCommandID, object value)
        {
            return 0;
        }

        public override void OnSPECTScanCommand(string strCommand, object data)
        {
            base.OnSPECTScanCommand(strCommand, data);
        }

        /// <summary>
        /// The file is named after ActivityUID in the given folder. When it is absent the current
        /// parameters and controls are left as they are; true is returned in both cases.
        /// </summary>
        public override bool ReadActivityParam(string strParamFolderPath)
        {
            string filePath = System.IO.Path.Combine(strParamFolderPath, ActivityUID.ToString() + ".xml");
            if (File.Exists(filePath))
            {
                xml_serializer_manager xsManager = new xml_serializer_manager();
                SPECTScanParam = xsManager.deserialize_from_xml(filePath, typeof(NovelGatedScanParam)) as NovelGatedScanParam;
                //显示界面
                othercontrol.SetParams(SPECTScanParam.locationScanParam, SPECTScanParam.detectorImageParam);
                advanceSettingControl.SetParams(SPECTScanParam.genenralScanParam);
                mainScanParamControl.AcqMain.SetParams(SPECTScanParam.locationScanParam, SPECTScanParam.detectorImageParam,SPECTScanParam);
                gatingParamControl.SetParams(SPECTScanParam.gatedParam);
            }
            return true;
        }
        /// <summary>
        /// ConfigAcqParm runs before serializing so the file holds the values currently in the
        /// controls, under the same ActivityUID name ReadActivityParam looks for; the result is
        /// always true.
        /// </summary>
        public override bool SaveActivityParam(string strParamFolderPath)
        {
            string filePath = System.IO.Path.Combine(strParamFolderPath, ActivityUID.ToString() + ".xml");
            xml_serializer_manager xsManager = new xml_serializer_manager();
            ConfigAcqParm();
            xsManager.serialize_to_xml(filePath, SPECTScanParam);
            return true;
        }

        /// <summary>
        /// The base reacts to the change first. AftAcqStateChanged sits inside the try after the
        /// save, so if SaveDICOMFile throws it is skipped and the exception is only logged.
        /// </summary>
        protected override void OnAcqStateChanged(eNovelAcqState oldState, eNovelAcqState newState)
        {
            base.OnAcqStateChanged(oldState, newState);
            try
            {
                if (newState == eNovelAcqState.STATE_WORKFLOW_IMAGE_READY)
                {
                    SaveDICOMFile();
                }

                base.AftAcqStateChanged(newState);
            }
            catch (Exception _Exception)
            {
                NovelLog.WriteLog(Log4NetLevel.ERROR, "NovelMedicalStation", "NovelSPECTGatingActivity", "Save DICOM file failed, error: {0}", _Exception.Message);
            }
        }
        /// <summary>
        /// Without a current scan parameter nothing is done beyond the base call.
        /// </summary>
        public override void SaveDICOMFile()
        {
            base.SaveDICOMFile();
            string strImageDataPath = null;
            if (_CurrentScanParam != null)
            {
                string acqId = _CurrentScanParam.NCmdUID.ToString();
                string studypath = NovelGeneralAcqActivityNS.NovelNetConnector.NetworkConnection.GetServerPath();
                // Example: a server path of \\host\share and command UID 42 give
                // \\host\share\42\Acquired.
                strImageDataPath = studypath + "\\" + acqId + "\\Acquired";
                RegisterDTO currentRegisterInfo = null;
                // Registration info comes only from the first inputer and only when its source
                // type is RegisterInfo; otherwise the DICOM info gets null.
                if (Inputers.Count > 0)
                {
                    if (Inputers[0].DataSource != null && Inputers[0].DataSource.DataType.DataSourceType == eDataSourceType.RegisterInfo)
                    {
                        currentRegisterInfo = Inputers[0].DataSource.DataBody as RegisterDTO;
                    }
                }
                //建立图像ImagePositionPatient
                List<string> imagePosition = new List<string>();
                // DICOM ImagePositionPatient lists the coordinates in X, Y, Z order, so the order
                // of these adds matters.
                imagePosition.Add(_RealTimeImagePositionX.ToString());
                imagePosition.Add(_RealTimeImagePositionY.ToString());
                imagePosition.Add(_RealTimeImagePositionZ.ToString());
                //建立图像ImageOrientationPatient
                List<string> imageOrientationPatient = new List<string>();
                // DICOM ImageOrientationPatient holds the row direction cosines then the column
                // ones, so 1,0,0 and 0,1,0 put image rows along the patient x axis and columns
                // along y.
                imageOrientationPatient.Add("1");
                imageOrientationPatient.Add("0");
                imageOrientationPatient.Add("0");
                imageOrientationPatient.Add("0");
                imageOrientationPatient.Add("1");
                imageOrientationPatient.Add("0");
                //建立DICOM相关信息
                m_novelSPECTDICOMInfo.CurrentRegist = currentRegisterInfo;
                m_novelSPECTDICOMInfo.strAcqImagePath = strImageDataPath;
                m_novelSPECTDICOMInfo.FrameInfoList = mphCalibrationImagePathList;
                m_novelSPECTDICOMInfo.ROIInfoList = null;
                m_novelSPECTDICOMInfo.ImagePositionPatientList = imagePosition;
                m_novelSPECTDICOMInfo.ImageOrientationPatient = imageOrientationPatient;
                m_novelSPECTDICOMInfo.HeartbeatInfoList = m_HeartbeatInfoList;
                m_novelSPECTDICOMInfo.iAvgBpm = m_iAvgBPM;
                // A failed save only shows a stop message box and the method returns normally, so
                // OnAcqStateChanged still goes on to AftAcqStateChanged.
                if (!NovelSPECTSaveDICOMParamHelper.Instance.SetSaveDICOMParam<NovelGatedScanParam>(SPECTScanParam, m_novelSPECTDICOMInfo))
                {
                    MessageBox.Show("保存图像失败！", "", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
            }
        }

        /// <summary>
        /// After the base handles the new inputer, the first inputer's registration, if any,
        /// pre-fills body part and operator; empty values are skipped so the controls keep what
        /// they already show.
        /// </summary>
        public override void OnDataFlowTurnOn(INovelActivityDataInputer inputer)
        {
            base.OnDataFlowTurnOn(inputer);
            RegisterDTO currentRegisterInfo = null;
            if (Inputers.Count > 0)
            {
                if (Inputers[0].DataSource != null && Inputers[0].DataSource.DataType.DataSourceType == eDataSourceType.RegisterInfo)
                {
                    currentRegisterInfo = Inputers[0].DataSource.DataBody as RegisterDTO;
                }
            }
            if (currentRegisterInfo != null && currentRegisterInfo.CheckInfo != null)
            {
                //检查部位
                string strOrganName = currentRegisterInfo.CheckInfo.OrganName;
                if (!string.IsNullOrEmpty(strOrganName))
                {
                    advanceSettingControl.SetBodyPart(strOrganName);
                }
                //检查医师
                string strOperateDoctor = currentRegisterInfo.CheckInfo.OperateDoctorName;
                if (!string.IsNullOrEmpty(strOperateDoctor))
                {
                    advanceSettingControl.SetOperName(strOperateDoctor);
                }
            }
        }
        /// <summary>
        /// Maps mode 0, 1 and 2 to H, L and V; any other value gives an empty string.
        /// </summary>
        private string GetDetectorMode(long lDetMode)
        {
            string strMode = "";
            switch (lDetMode)
            {
                case 0:
                    strMode = "H";
                    break;
                case 1:
                    strMode = "L";
                    break;
                case 2:
                    strMode = "V";
                    break;
            }
            return strMode;
        }
    }
}
