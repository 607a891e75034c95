// Stand-in for the workstation's SPECT acquisition definitions: scan types, states, the gated scan
// parameters and the helpers that turn them into a scan command and into DICOM information.
using System.Collections.Generic;
using System.IO;
using NovelDBDefine;
using NovelDBDefine.DTO.Scan;
using NovelProtocolInterface;
using NovelSPECTAcqDefine.DICOM;

namespace NovelSPECTAcqDefine
{
    public enum NovelScanType
    {
        SPECT_TYP_DETECTORGATED = 1
    }

    public enum eNovelAcqState
    {
        STATE_WORKFLOW_IDLE,
        STATE_WORKFLOW_ACQUIRING,
        STATE_WORKFLOW_IMAGE_READY
    }

    /// <summary>
    /// Everything a gated scan is set up with.
    /// </summary>
    public class NovelGatedScanParam
    {
        public NovelGeneralScanParam genenralScanParam = new NovelGeneralScanParam();
        public NovelDetectorImaging detectorImageParam = new NovelDetectorImaging();
        public NovelGatedParam gatedParam = new NovelGatedParam();
        public NovelScanLocationParam locationScanParam = new NovelScanLocationParam();
    }

    public class NovelGeneralScanParam
    {
        public NovelScanType eScanType;
        public string strActivityName;
        public string strSeriesName;
        public string strBodyPart;
        public string strOperName;
    }

    public class NovelDetectorImaging
    {
    }

    public class NovelGatedParam
    {
    }

    public class NovelScanLocationParam
    {
    }

    /// <summary>
    /// Turns scan parameters into the scan command sent to the acquisition service.
    /// </summary>
    public class NovelSPECTAcqParamHelper
    {
        public static readonly NovelSPECTAcqParamHelper Instance = new NovelSPECTAcqParamHelper();

        public bool SetStaticGatingAcqParam(NovelGatedScanParam scanParam, ref NmScanEntireProtoParam acqParam)
        {
            acqParam.EScanType = (int)scanParam.genenralScanParam.eScanType;
            acqParam.StrSeriesName = scanParam.genenralScanParam.strSeriesName ?? "";
            return true;
        }
    }
}

namespace NovelSPECTAcqDefine.DICOM
{
    /// <summary>
    /// What the image service needs besides the scan parameters to write the DICOM files.
    /// </summary>
    public class NovelSPECTDICOMInfo
    {
        public RegisterDTO CurrentRegist;
        public string strAcqImagePath;
        public List<string> FrameInfoList;
        public List<string> ROIInfoList;
        public List<string> ImagePositionPatientList;
        public List<string> ImageOrientationPatient;
        public List<ulong> HeartbeatInfoList;
        public int iAvgBpm;
    }

    /// <summary>
    /// Stands in for the image service: writes the DICOM information as DICOMInfo.xml into the
    /// acquired image folder.
    /// </summary>
    public class NovelSPECTSaveDICOMParamHelper
    {
        public static readonly NovelSPECTSaveDICOMParamHelper Instance = new NovelSPECTSaveDICOMParamHelper();

        public bool SetSaveDICOMParam<T>(T scanParam, NovelSPECTDICOMInfo dicomInfo)
        {
            Directory.CreateDirectory(dicomInfo.strAcqImagePath);
            new xml_serializer_manager().serialize_to_xml(Path.Combine(dicomInfo.strAcqImagePath, "DICOMInfo.xml"), dicomInfo);
            return true;
        }
    }
}
