// Jobs 1-3 and 20: the start, node setup and the live home dashboard, through the host's code path.
using System.IO;
using Xunit;

namespace ixraLix.Tests
{
    [Collection("app")]
    public class StartTests
    {
        private readonly AppFixture _app;
        public StartTests(AppFixture app) { _app = app; }

        [Fact]
        public void FirstStartSetsUpTheNodeAndShowsItsDataOnTheHomeTiles()
        {
            // node setup saved the node's config, the dashboard and the registration
            Assert.True(File.Exists(Path.Combine(AppFixture.FilesDir, "node" + _app.NodeGuid + ".conf")));
            Assert.True(File.Exists(Path.Combine(AppFixture.FilesDir, "dashboard_current.tmpl")));
            Assert.True(File.Exists(Path.Combine(AppFixture.FilesDir, "SABRE_APP.rego")));
            Assert.Equal(6, act_dashboard.dashLayoutList.Count);
            Assert.Equal("WIFI_SABRE", act_dashboard.currentNetworkType);

            AppFixture.Node.Change(() => AppFixture.Node.BatVolts = 12.31);
            Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains("db2/txtValue TextView \"12.31\""), 15), _app.Dump());
        }
    }
}
