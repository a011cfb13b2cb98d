/*
 * Signs the user into each followed forum: the click handler fetches a tbs token and the forum
 * name-to-id map, adds one row per forum and starts one background thread per forum. Each thread's
 * result comes back through signSuccess and is written into that row's second column.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using tieba.http;

namespace Test1023
{
    public partial class Form1 : Form
    {
        public delegate void signSuccessEventHandler(int index, string kw, string msg);

        public Form1()
        {
            InitializeComponent();
        }

        private async void button1_Click(object sender, EventArgs e)
        {
            string BDUSS = textBox1.Text;
            string tbs = await SendHttp.getTbsAsync(BDUSS);
            Dictionary<string, string> forums = await SendHttp.getForumListAsync(BDUSS);
            listView1.Items.Clear();
            int index = 0;
            foreach (KeyValuePair<string, string> forum in forums)
            {
                listView1.Items.Add(new ListViewItem(new string[] { forum.Key, "" }));
                Thread thread = new Thread(new ParameterizedThreadStart(signOne));
                thread.IsBackground = true;
                // index++ gives each thread the position of the row just added, so signSuccess can
                // find that row again.
                thread.Start(new MyparameterObject(BDUSS, forum.Key, forum.Value, tbs, index++));
            }
        }

        private void signOne(object obj)
        {
            MyparameterObject p = (MyparameterObject)obj;
            SendHttp.SignOneAsync(p.BDUSS, p.kw, p.fid, p.tbs, p.index, signSuccess).Wait();
        }

        private void signSuccess(int index, string kw, string msg)
        {
            Invoke(new Action(() => listView1.Items[index].SubItems[1].Text = msg));
        }
    }
}
