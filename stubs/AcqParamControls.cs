// Stand-in for the workstation's acquisition parameter panels: plain classes that hold what the
// panels would show, no user interface.
using System.Collections.Generic;
using System.Linq;
using NovelSPECTAcqDefine;

namespace NovelSPECTAcqParamControl.Other
{
    /// <summary>
    /// Location and detector settings; the stand-in carries none.
    /// </summary>
    public class OtherControl
    {
        public OtherControl(NovelScanType scanType)
        {
        }

        public void GetParams(ref NovelScanLocationParam locationParam, ref NovelDetectorImaging detectorParam)
        {
        }

        public void SetParams(NovelScanLocationParam locationParam, NovelDetectorImaging detectorParam)
        {
        }
    }
}

namespace NovelSPECTAcqParamControl.MainParamCtrls
{
    /// <summary>
    /// The main acquisition settings panel.
    /// </summary>
    public class AcqMainCtrl
    {
        public AcqMain AcqMain = new AcqMain();

        public AcqMainCtrl(NovelScanType scanType)
        {
        }
    }

    /// <summary>
    /// The main acquisition settings; the stand-in carries none.
    /// </summary>
    public class AcqMain
    {
        public void GetParams<T>(ref NovelScanLocationParam locationParam, ref NovelDetectorImaging detectorParam, ref T scanParam)
        {
        }

        public void SetParams<T>(NovelScanLocationParam locationParam, NovelDetectorImaging detectorParam, T scanParam)
        {
        }
    }
}

namespace NovelSPECTAcqParamControl.BreatheControl
{
    /// <summary>
    /// Advanced settings: the body part examined and the operator.
    /// </summary>
    public class ScanAdvanceSettingControl
    {
        public string strBodyPart;
        public string strOperName;

        public ScanAdvanceSettingControl(NovelScanType scanType)
        {
        }

        public void SetBodyPart(string strBody)
        {
            strBodyPart = strBody;
        }

        public void SetOperName(string strOper)
        {
            strOperName = strOper;
        }

        public void GetParams(ref NovelGeneralScanParam generalParam)
        {
            generalParam.strBodyPart = strBodyPart;
            generalParam.strOperName = strOperName;
        }

        public void SetParams(NovelGeneralScanParam generalParam)
        {
            strBodyPart = generalParam.strBodyPart;
            strOperName = generalParam.strOperName;
        }

        public override string ToString()
        {
            return "advanced settings: body part " + strBodyPart + ", operator " + strOperName;
        }
    }
}

namespace NovelSPECTAcqParamControl.GatingParamCtrls
{
    /// <summary>
    /// Gating settings with the live heart rate and its chart.
    /// </summary>
    public class GatingParamControl
    {
        public TextDisplay TimeHeartNum = new TextDisplay();
        public BarCharCtrl barHeartChar = new BarCharCtrl();

        public GatingParamControl(NovelScanType scanType)
        {
        }

        public void GetParams(ref NovelGatedParam gatedParam)
        {
        }

        public void SetParams(NovelGatedParam gatedParam)
        {
        }

        public override string ToString()
        {
            return "gating: heart rate " + TimeHeartNum.Text + ", chart "
                + string.Join(" ", barHeartChar.AxisModels.Select(point => point.DisName + "=" + point.Value));
        }
    }

    public class TextDisplay
    {
        public string Text;
    }

    /// <summary>
    /// A bar chart: one labelled bar a point.
    /// </summary>
    public class BarCharCtrl
    {
        public List<PointDataModel> AxisModels = new List<PointDataModel>();

        public class PointDataModel
        {
            public string DisName;
            public double Value;
        }
    }
}
