using Newtonsoft.Json.Linq;
using GrapeCity.Apps.Tools.SamplesExplorer.Containers.EventArgs;
using GrapeCity.Apps.Tools.SamplesExplorer.Controls;
using GrapeCity.Apps.Tools.SamplesExplorer.Operations;
using GrapeCity.Apps.Tools.SamplesExplorer.Variables;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Pages
{
    /// <summary>
    /// Start page: the editions as tiles, and the opened edition's sample groups with a search box.
    /// </summary>
    public partial class EditionMainPage : Page
    {
        #region ---------- constructors ----------

        public EditionMainPage()
        {
            InitializeComponent();

            MiscOps.GetSamples();
            GetDemos();
            LoadEditions();
        }

        #endregion

        #region ---------- private methods ----------

        /// <summary>
        /// Reads the demos list from the DEMOSURL setting, through the proxy of the Internet
        /// settings, with its stored credentials, when one is set.
        /// </summary>
        private void GetDemos()
        {
            string proxyUrl;
            int proxyPort;
            if (RegOps.CheckIfProxy(out proxyUrl, out proxyPort))
            {
                MiscOps.GetCredential(proxyUrl, proxyPort);
            }

            MiscOps.GetDemos(ResourceOps.GetString("DEMOSURL"));
        }

        /// <summary>
        /// Adds an Edition control for each edition of Editions.xml, beside the executable, with
        /// that edition's groups from <see cref="GlobalVariables.Samples"/> and its items from
        /// <see cref="GlobalVariables.Demos"/>.
        /// </summary>
        private void LoadEditions()
        {
            var editionsFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Editions.xml");

            foreach (var editionElement in XDocument.Load(editionsFile).Root.Elements("Edition"))
            {
                var name = editionElement.Attribute("Name")?.Value;
                var edition = GlobalVariables.Samples.FirstOrDefault(s => string.Equals(s["Edition"]?.ToString(), name, StringComparison.OrdinalIgnoreCase));
                var args = new EditionArgs
                {
                    Edition = editionElement,
                    Samples = edition?["SampleGroups"] as JArray ?? new JArray(),
                    Demos = new JArray(GlobalVariables.Demos.Where(d => string.Equals(d["Edition"]?.ToString(), name, StringComparison.OrdinalIgnoreCase)))
                };
                GlobalVariables.SampledEditions.Add(args);

                var editionControl = new Edition(args.Edition, args.Samples, args.Demos);
                editionControl.EditionClicked += Edition_EditionClicked;
                EditionsPanel.Children.Add(editionControl);
            }
        }

        /// <summary>
        /// Runs the search of <see cref="GlobalVariables.SearchText"/> on every group shown.
        /// </summary>
        private void SearchGroups()
        {
            foreach (var groupControl in GroupsPanel.Children.OfType<SamplesGroupControl>())
            {
                groupControl.Search();
            }
        }

        #endregion

        #region ---------- events ----------

        /// <summary>
        /// Shows a button per demo and one <see cref="SamplesGroupControl"/> per group of the
        /// clicked edition.
        /// </summary>
        private void Edition_EditionClicked(object sender, EventArgs e)
        {
            var args = (EditionArgs)e;

            DemosPanel.Children.Clear();
            foreach (var demo in args.Demos)
            {
                var demoButton = new Button { Content = demo["Name"]?.ToString(), Tag = demo, Style = ResourceOps.GetStyle("sampleBtnStyleNew") };
                demoButton.Click += DemoButton_Click;
                DemosPanel.Children.Add(demoButton);
            }

            GroupsPanel.Children.Clear();
            foreach (var group in args.Samples)
            {
                var groupControl = new SamplesGroupControl(group);
                groupControl.SampleClicked += GroupControl_SampleClicked;
                GroupsPanel.Children.Add(groupControl);
            }
            SearchGroups();

            EditionView.Visibility = Visibility.Visible;
            GraphicOps.AnimateSize(720, 1100);
        }

        /// <summary>
        /// Starts the clicked demo's program. Its zip is first downloaded into the temp folder and
        /// extracted into a folder of its own, unless that was done before.
        /// </summary>
        private void DemoButton_Click(object sender, RoutedEventArgs e)
        {
            var demo = (JToken)((Button)sender).Tag;

            try
            {
                var zipUrl = demo["ZipUrl"].ToString();
                var demoDir = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(new Uri(zipUrl).LocalPath));
                var program = Path.Combine(demoDir, demo["Program"].ToString());
                if (!File.Exists(program))
                {
                    using (var client = MiscOps.GetWebClient())
                    {
                        client.DownloadFile(zipUrl, demoDir + ".zip");
                    }
                    MiscOps.UnZip(demoDir + ".zip", demoDir);
                }

                MiscOps.LaunchDemo(program);
            }
            catch
            {
            }
        }

        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            GlobalVariables.SearchText = SearchBox.Text;
            SearchGroups();
        }

        /// <summary>
        /// Shows the clicked sample's description and preview, and opens its solution (C#, else
        /// VB, JS, TS) in the newest Visual Studio found, or through the shell when none is.
        /// </summary>
        private void GroupControl_SampleClicked(object sender, EventArgs e)
        {
            var sampleId = ((SampleClickArg)e).SampleID;
            var sample = GlobalVariables.Samples.SelectTokens("$[*].SampleGroups[*].Samples[*]").FirstOrDefault(s => s["ID"]?.ToString() == sampleId);
            if (sample == null)
            {
                return;
            }

            DescriptionBlock.Text = sample["Description"]?.ToString();
            PreviewBorder.Background = MiscOps.GetBitMapFromLocation(sample["PreviewImage"]?.ToString());

            var solution = new[] { "CSSolution", "VBSolution", "JSSolution", "TSSolution" }
                .Select(s => sample[s]?.ToString())
                .FirstOrDefault(s => !string.IsNullOrEmpty(s));
            if (solution == null)
            {
                return;
            }

            string vs2010, vs2012, vs2013, vs2015, vs2017, vs2019;
            RegOps.GetDevEnv(out vs2010, out vs2012, out vs2013, out vs2015, out vs2017, out vs2019);

            try
            {
                if (string.IsNullOrEmpty(GlobalVariables.DevEnv))
                {
                    Process.Start(solution);
                }
                else
                {
                    Process.Start(GlobalVariables.DevEnv, "\"" + solution + "\"");
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
