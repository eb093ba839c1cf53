using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Lorbenix.GenericLib;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.ControlsV2;
using SurveyToGo.ServerClientEnums;
using Xunit;

namespace SurveyToGo.Tests
{
    public class Sample
    {
        public string Name;
        public int[] Values;
    }

    [Serializable]
    public class SerialSample : BaseBinSerial
    {
        public List<string> Names;
        public object Extra;

        public SerialSample()
        {
        }

        protected SerialSample(SerializationInfo inInfo, StreamingContext inContext) : base(inInfo, inContext)
        {
        }

        protected override void InitFromSerial()
        {
            Names = GetValueRef<List<string>>("Names");
            Extra = GetValue("Extra");
        }

        protected override void SetToSerial()
        {
            SetValue("Names", Names);
            SetValue("Extra", Extra);
        }
    }

    public class GenericLibTests
    {
        [Fact]
        public void BaseBinSerialReadsItsOwnObjectsBackButRefusesForeignTypes()
        {
            SerialSample sample = new SerialSample { Names = new List<string> { "a", "b" }, Extra = 7 };
            SerialSample back = BaseBinSerial.Deserialize<SerialSample>(false, sample.SerializeToBase64(false), typeof(SerialSample).Assembly);
            Assert.Equal(sample.Names, back.Names);
            Assert.Equal(7, back.Extra);

            sample.Extra = new FileInfo("x.txt");
            Assert.Null(BaseBinSerial.Deserialize<SerialSample>(false, sample.SerializeToBase64(false), typeof(SerialSample).Assembly));
        }

        [Fact]
        public void GenSerializerRoundTripsThroughCompressedBytesAndString()
        {
            Sample sample = new Sample { Name = "a<b", Values = new[] { 3, 1, 2 } };
            byte[] data;
            int length;
            Assert.True(GenSerializer.SerializeObjectToCompressedBytes(sample, out data, out length));
            Sample back;
            Assert.True(GenSerializer.DeSerializeObjectFromCompressedBytes(data, true, true, out back));
            Assert.Equal(sample.Name, back.Name);
            Assert.Equal(sample.Values, back.Values);

            string xml;
            Assert.True(GenSerializer.SerializeObjectToString(sample, out xml));
            Assert.True(GenSerializer.DeSerializeObjectFromString(xml, out back));
            Assert.Equal(sample.Values, back.Values);
            Assert.False(GenSerializer.DeSerializeObjectFromString("<nope/>", out back));
        }

        [Fact]
        public void WeakEventCallsAHandlerThatTakesArguments()
        {
            WeakEvent changed = new WeakEvent();
            List<object> senders = new List<object>();
            EventHandler handler = (sender, e) => senders.Add(sender);
            changed.Subscribe(handler, true);
            changed.Raise("list", EventArgs.Empty);
            Assert.Equal(new object[] { "list" }, senders);
            GC.KeepAlive(handler);
        }

        [Fact]
        public void AttachmentTypeFollowsTheExtensionWhateverItsCase()
        {
            Assert.Equal(eAttachmentType.Picture, AttachmentTypeHandler.GetAttachemntType(".jpg"));
            Assert.Equal(eAttachmentType.Sound, AttachmentTypeHandler.GetAttachemntType(".WaV"));
            Assert.Equal(eAttachmentType.Video, AttachmentTypeHandler.GetAttachemntType(".mp4"));
            Assert.Equal(eAttachmentType.Document, AttachmentTypeHandler.GetAttachemntType(".pdf"));
            Assert.Equal(eAttachmentType.None, AttachmentTypeHandler.GetAttachemntType(".exe"));
            Assert.False(AttachmentTypeHandler.ShouldCollect(".exe"));
            Assert.Equal(eViewerType.Picture, AttachmentTypeHandler.GetViewerType(eAttachmentType.Signiture));
            Assert.Equal(eViewerType.Unknown, AttachmentTypeHandler.GetViewerType(eAttachmentType.Text));
        }

        [Fact]
        public void TheTaskGridsMessagesComeOutInWords()
        {
            using (TaskFilterGridView grid = new TaskFilterGridView())
            {
                DataTable tasks = new DataTable();
                tasks.Columns.Add("TaskName");
                tasks.Rows.Add("Visit");
                grid.SetData(tasks);
                Assert.Equal("Lines: 1", grid.Controls.Find("lblFilteredLines", true)[0].Text);
                Assert.Equal("Data succesfully exported to Excel. Do you want to open it?", MsgFormatter.GetLocalizedMessage(grid, "FileSuccess"));
            }
        }
    }
}
