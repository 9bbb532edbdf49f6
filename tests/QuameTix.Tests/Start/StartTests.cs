using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace QuameTix.Tests.Start
{
    /// <summary>
    /// The start: frmMain as Program.Main creates it, its welcome page with the news of the web
    /// service stand-in (tests App.config: WebServiceAddress) and the recent projects.
    /// </summary>
    [Collection("WinForms")]
    public class StartTests : IDisposable
    {
        private static readonly string Site = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site");
        /// <summary>
        /// xunit creates a new instance per test, so the service is started and closed once for
        /// each test.
        /// </summary>
        private readonly HttpListener _service = WebService.Program.Start(18085, Site);

        public void Dispose()
        {
            _service.Close();
        }

        private static object Member(object o, string name, params object[] args)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo field = o.GetType().GetField(name, all);
            if (field != null) return field.GetValue(o);
            // A field of that name wins over a method. Among methods, the first with the same
            // parameter count is used, so overloads with equal counts are not told apart.
            return o.GetType().GetMethods(all).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        [Fact]
        public void Start_shows_the_welcome_page_with_the_news_and_the_recent_projects()
        {
            string extension = JalvirixOem.ProjectExtension;
            string project = Path.Combine(Path.GetTempPath(), "Plant1." + extension);
            File.WriteAllText(project, "<Project/>");
            // The path frmMain reads its recent list from.
            string recentList = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), JalvirixOem.ApplicationName,
                JalvirixOem.RecentFilesCode + ".recent.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(recentList));
            // The user's existing recent list is kept and put back in the finally block, or the
            // file is deleted if there was none.
            string before = File.Exists(recentList) ? File.ReadAllText(recentList) : null;
            File.WriteAllText(recentList, $"<RecentList><RecentFile ProjectName=\"Plant1.{extension}\" ProjectPath=\"{project}\" /></RecentList>");
            try
            {
                using (var main = new frmMain(new string[0]))
                {
                    // Reading Handle creates the window handle, which the controls need before
                    // they can be updated.
                    IntPtr handle = main.Handle;

                    Assert.True((bool)Member(main, "LoadRecentProjectList"));
                    Member(main, "LoadRSSThread");

                    LinkLabel recent = (LinkLabel)Member(main, "link_recent1");
                    Assert.Equal("Plant1", recent.Text);
                    Assert.Equal(project, recent.Links[0].Description);
                    string news = string.Join("\n", ((Control)Member(main, "p_rssNews")).Controls.OfType<RssBlock>().Select(b => b.tb_rssTitle.Text));
                    // Splitting on the title tags puts text outside titles at even indexes and
                    // title text at odd ones, so index 3 is the second title in the feed. For
                    // example, '<title>N</title><item><title>A</title>' splits into '', 'N',
                    // '<item>', 'A', '' and index 3 is 'A'.
                    Assert.Contains(File.ReadAllText(Path.Combine(Site, "en", "news.rss")).Split(new[] { "<title>", "</title>" }, StringSplitOptions.None)[3], news);
                }
            }
            finally
            {
                if (before == null) File.Delete(recentList); else File.WriteAllText(recentList, before);
                File.Delete(project);
            }
        }

        [Fact]
        public void The_save_marks_follow_NeedSave()
        {
            using (var main = new frmMain(new string[0]))
            {
                TabPage tab = ((TabControl)Member(main, "ct_mainControlTab")).TabPages[0];
                string name = tab.Text;

                main.NeedSave = true;
                Member(main, "UpdateNeedSaveStatus", tab);
                Assert.Equal(name + " *", tab.Text);

                main.NeedSave = false;
                Member(main, "UpdateNeedSaveStatus", tab);
                Assert.Equal(name, tab.Text);
            }
        }

        [Fact]
        public void News_that_arrive_after_the_window_closed_end_nothing()
        {
            var main = new frmMain(new string[0]);
            // The news panel gets a handle before Dispose, so the late call meets a control whose
            // handle has been destroyed.
            IntPtr handle = ((Control)Member(main, "p_rssNews")).Handle;
            main.Dispose();
            // The news thread finishes late, as on a slow link: the window it reports to is gone.
            Exception error = null;
            var news = new System.Threading.Thread(() => { try { Member(main, "LoadRSSThread"); } catch (Exception e) { error = e; } });
            news.Start();
            // The thread must end within 30 seconds, and reporting to the disposed window must
            // throw nothing.
            Assert.True(news.Join(30000));
            Assert.Null(error);
        }

        [Fact]
        public void A_relaunch_with_the_update_flag_and_a_missing_project_file_closes_the_window()
        {
            // As the program relaunches itself: the project's path, here of a file that is gone, and the flag.
            var main = new frmMain(new[] { Path.Combine(Path.GetTempPath(), "Gone." + JalvirixOem.ProjectExtension), "True" });
            main.Show();
            // Pumps messages for up to 200 × 50 ms = 10 seconds, letting the startup work run
            // until the window disposes itself.
            for (int i = 0; i < 200 && !main.IsDisposed; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            Assert.True(main.IsDisposed);
        }
    }
}
