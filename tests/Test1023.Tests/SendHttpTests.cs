/*
 * Tests the sign-in flow against the shared server fixture: the window end to end, forum list
 * paging and duplicate names, the per-forum results passed to the callback, and the signed request
 * body.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using tieba.http;
using tieba.util;
using Xunit;

namespace Test1023.Tests
{
    [Collection("forum server")]
    public class SendHttpTests
    {
        [Fact]
        public void WindowSignsInToEveryFollowedForum()
        {
            // Installs a WinForms synchronization context, so the async click handler resumes on
            // this thread, where DoEvents runs its continuations.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var form = new Form1();
            form.Show();
            var textBox = (TextBox)form.Controls.Find("textBox1", true)[0];
            var button = (Button)form.Controls.Find("button1", true)[0];
            var listView = (ListView)form.Controls.Find("listView1", true)[0];
            textBox.Text = "user";
            // The first click signs both forums of "user"; the second click should find them
            // already signed.
            foreach (string expected in new[] { "签到成功", "今天已经签到过了" })
            {
                button.PerformClick();
                // Pumps messages for up to 300 × 50 ms, about 15 s, so that awaited continuations
                // and the Invoke calls from the sign threads can run. The loop exits early once
                // both rows show the expected text.
                for (int i = 0; i < 300 && !(listView.Items.Count == 2 && listView.Items.Cast<ListViewItem>().All(item => item.SubItems[1].Text == expected)); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.Equal(new[] { "编程 " + expected, "音乐 " + expected },
                    listView.Items.Cast<ListViewItem>().Select(item => item.Text + " " + item.SubItems[1].Text));
            }
            form.Close();
        }

        [Fact]
        public async Task ForumListReadsEveryPageAndKeepsTheFirstIdOfAName()
        {
            Dictionary<string, string> forums = await SendHttp.getForumListAsync("many");
            Assert.Equal(201, forums.Count);
            Assert.Equal("0", forums["f0"]);
            Assert.Equal("200", forums["f200"]);
            Assert.Empty(await SendHttp.getForumListAsync("nobody"));
        }

        [Fact]
        public async Task SignOneReportsEveryAnswerAndCountsOnlySuccessCodes()
        {
            var heard = new List<string>();
            Form1.signSuccessEventHandler handler = (index, kw, msg) => heard.Add(index + " " + kw + " " + msg);
            string tbs = await SendHttp.getTbsAsync("signer");
            // A wrong tbs returns false but still passes the server's message and the given index
            // to the handler.
            Assert.False(await SendHttp.SignOneAsync("signer", "电影", "3", "wrong", 1, handler));
            Assert.True(await SendHttp.SignOneAsync("signer", "电影", "3", tbs, 2, handler));
            Assert.True(await SendHttp.SignOneAsync("signer", "电影", "3", tbs, 3, handler));
            Assert.Equal(new[] { "1 电影 tbs 校验失败", "2 电影 签到成功", "3 电影 今天已经签到过了" }, heard);
        }

        [Fact]
        public void SignedBodyIsSortedWithoutLeadingUnderscoresAndEndsWithItsMd5()
        {
            var datas = new SortedDictionary<string, string>(new SendHttp.StringComparer());
            datas.Add("page_no", "1");
            datas.Add("kw", "测试");
            datas.Add("_client_type", "2");
            datas.Add("BDUSS", "abc");
            // The expected string lists the pairs in the comparer's order, joined with & and left
            // unescaped, with sign appended last as an uppercase hex MD5.
            Assert.Equal("BDUSS=abc&_client_type=2&kw=测试&page_no=1&sign=F419678FA83CD735AF57F0281C6EB7ED", Encrypt.encryptSign(datas));
        }
    }
}
