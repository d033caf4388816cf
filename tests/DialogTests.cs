using System;
using System.Windows.Forms;
using Xunit;

namespace drateTra.Tests
{
    public class DialogTests
    {
        public DialogTests()
        {
            TestHost.Start();
        }

        class OwnerForm : Form, IBackup
        {
            public void Backup(BackupFlag flag)
            {
                Common.Backup("900", flag, "remark", "content " + DateTime.Now.Ticks);
            }
        }

        [Fact]
        public void BackupFormBacksUpAndRestoresTheChosenBackup()
        {
            Common.Backup("900", BackupFlag.Program, "first", "old content");
            using (OwnerForm owner = new OwnerForm())
            using (BackupForm form = new BackupForm())
            {
                form.ObjectId = "900";
                form.ObjectFlag = BackupFlag.Program;
                form.Owner = owner;
                TestHost.Show(form);
                ListView list = TestHost.Field<ListView>(form, "listView1");
                Assert.Equal(1, list.Items.Count);
                System.Threading.Thread.Sleep(1100);
                TestHost.Field<Button>(form, "button3").PerformClick();
                Assert.Equal(2, list.Items.Count);
                Assert.Equal("remark", list.Items[0].SubItems[2].Text);
                Assert.Equal("tester", list.Items[0].SubItems[1].Text);
                list.Items[1].Selected = true;
                TestHost.Answer(DialogResult.OK, () => TestHost.Field<Button>(form, "button1").PerformClick());
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("old content", Common.Recovery(form.SelectedValue));
            }
        }
    }
}
