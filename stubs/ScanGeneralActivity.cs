// Stand-in for the workstation's base of SPECT scan activities: what the platform calls on an
// activity and what an activity calls back.
using System;
using System.Collections.Generic;
using NovelBusInterface;
using NovelProtocolInterface;
using NovelSPECTAcqDefine;
using NovelSPECTAcqDefine.DICOM;

namespace NovelSPECTScanGeneralControl
{
    /// <summary>
    /// Commands from the scan widget and the activity's custom panel.
    /// </summary>
    public interface INovelSPECTScanWidgetCommandOwner
    {
        void OnSPECTScanCommand(string strCommand, object data);

        int OnCustomPanelCommand(string strCommandID, object value);
    }

    /// <summary>
    /// Where the activity reports its exceptions against.
    /// </summary>
    public class SPECTScanExceptionManager
    {
        public NovelGeneralActivity GeneralActivity;
        public Type CurrentActiveType;
    }

    /// <summary>
    /// An acquisition activity as the platform drives it.
    /// </summary>
    public abstract class NovelGeneralActivity
    {
        public Guid ActivityUID = Guid.NewGuid();
        public string ActivityDisplayName;
        public eNovelAcqState AcqState = eNovelAcqState.STATE_WORKFLOW_IDLE;
        public List<object> ScanParamControls = new List<object>();
        public List<INovelActivityDataInputer> Inputers = new List<INovelActivityDataInputer>();
        public NmScanEntireProtoParam _CurrentScanParam;
        public SPECTScanExceptionManager SPECTScanExceptionMgr = new SPECTScanExceptionManager();

        protected object _ActivityPanel;
        protected double _RealTimeImagePositionX;
        protected double _RealTimeImagePositionY;
        protected double _RealTimeImagePositionZ;
        protected NovelSPECTDICOMInfo m_novelSPECTDICOMInfo = new NovelSPECTDICOMInfo();
        protected List<string> mphCalibrationImagePathList = new List<string>();
        protected List<ulong> m_HeartbeatInfoList = new List<ulong>();
        protected int m_iAvgBPM;

        private ulong m_nLastCmdUID;

        public abstract string ActivityName { get; }

        public abstract NovelScanType ScanActivityType { get; }

        public virtual int Init()
        {
            return 0;
        }

        public void AddScanParamControl(object control)
        {
            ScanParamControls.Add(control);
        }

        public void SetTitle(string strTitle)
        {
            ActivityDisplayName = strTitle;
        }

        public abstract int OnCustomPanelCommand(string strCommandID, object value);

        public abstract bool ReadActivityParam(string strParamFolderPath);

        public abstract bool SaveActivityParam(string strParamFolderPath);

        protected abstract bool GenerateAcqParam(ref NmScanEntireProtoParam acqParam);

        public virtual void OnReceiveBusMessage(string messageID, BusMessage message)
        {
        }

        public virtual void OnDataFlowTurnOn(INovelActivityDataInputer inputer)
        {
            Inputers.Add(inputer);
        }

        public virtual void SaveDICOMFile()
        {
        }

        /// <summary>
        /// "StartScan" sends a new scan command when the activity fills it in; "StopScan" ends the
        /// acquisition with the image ready.
        /// </summary>
        public virtual void OnSPECTScanCommand(string strCommand, object data)
        {
            if (strCommand == "StartScan")
            {
                NmScanEntireProtoParam acqParam = new NmScanEntireProtoParam { NCmdUID = ++m_nLastCmdUID };
                if (GenerateAcqParam(ref acqParam))
                {
                    _CurrentScanParam = acqParam;
                    OnAcqStateChanged(AcqState, eNovelAcqState.STATE_WORKFLOW_ACQUIRING);
                }
            }
            else if (strCommand == "StopScan")
            {
                OnAcqStateChanged(AcqState, eNovelAcqState.STATE_WORKFLOW_IMAGE_READY);
            }
        }

        protected virtual void OnAcqStateChanged(eNovelAcqState oldState, eNovelAcqState newState)
        {
        }

        protected void AftAcqStateChanged(eNovelAcqState newState)
        {
            AcqState = newState;
        }
    }

    /// <summary>
    /// A scan activity with its own kind of scan parameters.
    /// </summary>
    public abstract class NovelSPECTScanGeneralActivity<T> : NovelGeneralActivity
    {
        public T SPECTScanParam;
    }
}
