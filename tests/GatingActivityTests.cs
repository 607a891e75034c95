/*
 * Tests build the gating activity through the plug-in's DllMain factory and then call Init, which
 * must return 0. They then drive it only through the platform's entry points: bus messages, data
 * flow inputers, saving and reading parameters, and scan commands. They check the results on the
 * parameter controls that Init added. Heart-rate messages are real protobuf CommonRealTimeImage
 * bodies serialized into BusMessage.pData, so each test also exercises the decoding.
 */
using System;
using System.IO;
using System.Linq;
using Google.Protobuf;
using NovelBusInterface;
using NovelBusMessageDefine.KeyPart;
using NovelDBDefine;
using NovelDBDefine.DTO.Scan;
using NovelDBDefine.ScanDB;
using NovelGeneralCreatorNS;
using NovelGeneralFactoryNS;
using NovelSPECTAcqDefine;
using NovelSPECTAcqParamControl.BreatheControl;
using NovelSPECTAcqParamControl.GatingParamCtrls;
using NovelSPECTAcqParamControl.MainParamCtrls;
using NovelSPECTAcqParamControl.Other;
using Xunit;
using GatingActivity = NovelSPECTGatingActivityNS.NovelSPECTGatingActivity;

namespace NovelSPECTGatingActivityTests
{
    /// <summary>
    /// Each job of the activity, driven as the workstation joins it: through DllMain, then Init.
    /// </summary>
    public class GatingActivityTests
    {
        /// <summary>
        /// Makes each activity by class name through the creator, as the platform would, and fails
        /// the test at once if Init reports anything but 0.
        /// </summary>
        private static GatingActivity CreateActivity()
        {
            GatingActivity activity = (GatingActivity)new DllMain().CreateGFCreator().CreateObject("NovelSPECTGatingActivity");
            Assert.Equal(0, activity.Init());
            return activity;
        }

        /// <summary>
        /// Single throws when Init added no control of type T or more than one, so a change to the
        /// control list breaks these lookups loudly.
        /// </summary>
        private static T Control<T>(GatingActivity activity)
        {
            return activity.ScanParamControls.OfType<T>().Single();
        }

        /// <summary>
        /// For example, RealTimeImage(72, 70, 72, 70) sends a rate of 72 with a chart history of
        /// 70, 72 and 70.
        /// </summary>
        private static BusMessage RealTimeImage(float fRate, params ulong[] bpms)
        {
            CommonRealTimeImage image = new CommonRealTimeImage { FHeartbeatRate = fRate };
            image.VecCursOfHearBeatsPerMin.AddRange(bpms);
            return new BusMessage { pData = image.ToByteArray() };
        }

        /// <summary>
        /// The type argument picks the data source kind, which lets a test send a registration body
        /// labelled as some other kind.
        /// </summary>
        private static INovelActivityDataInputer Inputer(eDataSourceType type, string strOrgan, string strDoctor)
        {
            RegisterDTO register = new RegisterDTO { CheckInfo = new CheckInfoDTO { OrganName = strOrgan, OperateDoctorName = strDoctor } };
            ActivityDataSource source = new ActivityDataSource { DataType = new ActivityDataType { DataSourceType = type }, DataBody = register };
            return new NovelActivityDataInputer { DataSource = source };
        }

        /// <summary>
        /// An unknown class name gives null rather than an exception, and the activity's exception
        /// manager points back to the activity and its concrete type.
        /// </summary>
        [Fact]
        public void CreatorMakesTheGatingActivityWiredToItsExceptionManagerAndNothingElse()
        {
            INovelGeneralCreator creator = new DllMain().CreateGFCreator();

            Assert.Contains("NovelSPECTGatingActivity", creator.GFClassList);
            GatingActivity activity = Assert.IsType<GatingActivity>(creator.CreateObject("NovelSPECTGatingActivity"));
            Assert.Same(activity, activity.SPECTScanExceptionMgr.GeneralActivity);
            Assert.Equal(typeof(GatingActivity), activity.SPECTScanExceptionMgr.CurrentActiveType);
            Assert.Null(creator.CreateObject("NovelSPECTStaticActivity"));
        }

        [Fact]
        public void InitAddsTheFourControlsInOrderAndSetsTheTitle()
        {
            GatingActivity activity = CreateActivity();

            // The order matters to callers that index the list. Each type appears exactly once,
            // which Control<T> relies on.
            Assert.Collection(activity.ScanParamControls,
                control => Assert.IsType<AcqMainCtrl>(control),
                control => Assert.IsType<OtherControl>(control),
                control => Assert.IsType<ScanAdvanceSettingControl>(control),
                control => Assert.IsType<GatingParamControl>(control));
            Assert.Equal("门控采集", activity.ActivityDisplayName);
        }

        [Fact]
        public void HeartRateMessagesShowTheRateAndChartEachStoredPointOnce()
        {
            GatingActivity activity = CreateActivity();
            GatingParamControl gating = Control<GatingParamControl>(activity);

            activity.OnReceiveBusMessage("Detector_RealTimeImage_Event", RealTimeImage(72, 70, 72, 70));
            Assert.Equal("72", gating.TimeHeartNum.Text);
            // Chart labels are the zero-based positions of the points, not their values.
            Assert.Equal(new[] { "0", "1", "2" }, gating.barHeartChar.AxisModels.Select(point => point.DisName));
            Assert.Equal(new double[] { 70, 72, 70 }, gating.barHeartChar.AxisModels.Select(point => point.Value));

            // A second message appends its points after the stored ones rather than replacing
            // them, so the chart grows from three bars to four.
            activity.OnReceiveBusMessage("Detector_RealTimeImage_Event", RealTimeImage(75, 75));
            Assert.Equal("75", gating.TimeHeartNum.Text);
            Assert.Equal(new double[] { 70, 72, 70, 75 }, gating.barHeartChar.AxisModels.Select(point => point.Value));

            // A body that is not valid protobuf throws out of OnReceiveBusMessage instead of being
            // swallowed.
            Assert.Throws<InvalidProtocolBufferException>(() => activity.OnReceiveBusMessage("Detector_RealTimeImage_Event", new BusMessage { pData = new byte[] { 0xFF } }));
            // Any other message ID is ignored. The unchanged rate and count also show that the
            // malformed message before it changed nothing.
            activity.OnReceiveBusMessage("Detector_Other_Event", RealTimeImage(90, 90));
            Assert.Equal("75", gating.TimeHeartNum.Text);
            Assert.Equal(4, gating.barHeartChar.AxisModels.Count);
        }

        [Fact]
        public void RegistrationFillsOrganAndDoctorButNoEmptyOrganAndNoOtherSource()
        {
            GatingActivity activity = CreateActivity();
            ScanAdvanceSettingControl settings = Control<ScanAdvanceSettingControl>(activity);
            activity.OnDataFlowTurnOn(Inputer(eDataSourceType.RegisterInfo, "Heart", "Dr. Li"));
            Assert.Equal("Heart", settings.strBodyPart);
            Assert.Equal("Dr. Li", settings.strOperName);

            // An empty organ name leaves the body part already on the control, yet the doctor
            // still replaces the operator.
            activity = CreateActivity();
            settings = Control<ScanAdvanceSettingControl>(activity);
            settings.SetBodyPart("Chest");
            activity.OnDataFlowTurnOn(Inputer(eDataSourceType.RegisterInfo, "", "Dr. Wang"));
            Assert.Equal("Chest", settings.strBodyPart);
            Assert.Equal("Dr. Wang", settings.strOperName);

            activity = CreateActivity();
            settings = Control<ScanAdvanceSettingControl>(activity);
            // A registration body labelled as ScanInfo is ignored entirely, so both fields keep
            // their default null.
            activity.OnDataFlowTurnOn(Inputer(eDataSourceType.ScanInfo, "Heart", "Dr. Li"));
            Assert.Null(settings.strBodyPart);
            Assert.Null(settings.strOperName);
        }

        [Fact]
        public void SavedParametersAreReadBackByTheSameActivityUIDAndAMissingFileChangesNothing()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(strFolder);
            GatingActivity saved = CreateActivity();
            saved.OnDataFlowTurnOn(Inputer(eDataSourceType.RegisterInfo, "Heart", "Dr. Li"));
            Assert.True(saved.SaveActivityParam(strFolder));

            GatingActivity read = CreateActivity();
            // Saved parameters are found again only under the same ActivityUID, so the copy takes
            // the saver's UID before reading.
            read.ActivityUID = saved.ActivityUID;
            Assert.True(read.ReadActivityParam(strFolder));
            Assert.Equal("Heart", Control<ScanAdvanceSettingControl>(read).strBodyPart);
            Assert.Equal("Dr. Li", Control<ScanAdvanceSettingControl>(read).strOperName);

            GatingActivity other = CreateActivity();
            NovelGatedScanParam scanParam = other.SPECTScanParam;
            // With a different UID, ReadActivityParam still returns true but keeps the very same
            // parameter object and leaves the controls untouched.
            Assert.True(other.ReadActivityParam(strFolder));
            Assert.Same(scanParam, other.SPECTScanParam);
            Assert.Null(Control<ScanAdvanceSettingControl>(other).strBodyPart);
            Directory.Delete(strFolder, true);
        }

        [Fact]
        public void StartScanSendsTheGatedSeriesWithANewCommandAndShowsAcquiring()
        {
            GatingActivity activity = CreateActivity();

            activity.OnSPECTScanCommand("StartScan", null);
            // The series name sent with the scan is the activity's display title.
            Assert.Equal("门控采集", activity._CurrentScanParam.StrSeriesName);
            Assert.Equal((int)NovelScanType.SPECT_TYP_DETECTORGATED, activity._CurrentScanParam.EScanType);
            // The base class's OnAcqStateChanged is empty, so this checks the activity's own
            // handling of the state change.
            Assert.Equal(eNovelAcqState.STATE_WORKFLOW_ACQUIRING, activity.AcqState);
            ulong nFirst = activity._CurrentScanParam.NCmdUID;

            activity.OnSPECTScanCommand("StartScan", null);
            // Each StartScan takes the next command UID, one higher than the previous one.
            Assert.Equal(nFirst + 1, activity._CurrentScanParam.NCmdUID);
        }
    }
}
