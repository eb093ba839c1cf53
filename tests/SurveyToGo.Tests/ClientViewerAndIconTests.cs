using System;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.UserLogic.Interfaces;
using Xunit;

namespace SurveyToGo.Tests
{
    public class ClientViewerAndIconTests
    {
        [Fact]
        public void ScriptAttachmentTypeOverridePicksTheViewer()
        {
            Func<eAttachmentType, Pocket.eViewerType> viewer =
                t => AttachViewData.GetViewerType(AttachViewData.GetFromAttachmentType(t));

            Assert.Equal(Pocket.eViewerType.Picture, viewer(eAttachmentType.Picture));
            Assert.Equal(Pocket.eViewerType.Sound, viewer(eAttachmentType.Sound));
            Assert.Equal(Pocket.eViewerType.Video, viewer(eAttachmentType.Video));
            Assert.Equal(Pocket.eViewerType.HTML, viewer(eAttachmentType.Text));
            // documents open in the program the system has for them
            Assert.Equal(Pocket.eViewerType.RunProccess, viewer(eAttachmentType.Document));
            Assert.Equal(Pocket.eViewerType.Unknown, viewer(eAttachmentType.None));
        }

        [Fact]
        public void TaskListIconFollowsTheTaskStatus()
        {
            Func<eTaskStatus, int> icon = s =>
            {
                Task task = new Task();
                task.Status = s;
                task.LocationText = "Main St";
                task.DueDate = new DateTime(2024, 5, 1);
                return new TaskListItem(task, "Survey", Guid.NewGuid()).ImageIndex;
            };

            Assert.Equal(0, icon(eTaskStatus.Assigned));
            Assert.Equal(1, icon(eTaskStatus.InProgress));
            Assert.Equal(2, icon(eTaskStatus.SubjectDetached));
            Assert.Equal(3, icon(eTaskStatus.Completed));
            Assert.Equal(4, icon(eTaskStatus.New));
            // a canceled task shows as not completed
            Assert.Equal(2, icon(eTaskStatus.Canceled));
        }
    }
}
