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
            LoadEditions();
        }

        #endregion

        #region ---------- private methods ----------

        /// <summary>
        /// Adds an Edition control for each edition of Editions.xml, beside the executable, with
        /// that edition's groups from <see cref="GlobalVariables.Samples"/>.
        /// </summary>
        private void LoadEditions()
        {
            var editionsFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Editions.xml");

            foreach (var eelem in XDocument.Load(editionsFile).Root.Elements("Edition"))
            {
                var name = eelem.Attribute("Name")?.Value;
                var edition = GlobalVariables.Samples.FirstOrDefault(s => string.Equals(s["Edition"]?.ToString(), name, StringComparison.OrdinalIgnoreCase));
                var args = new EditionArgs
                {
                    Edition = eelem,
                    Samples = edition?["SampleGroups"] as JArray ?? new JArray(),
                    Demos = new JArray()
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
        /// Shows one <see cref="SamplesGroupControl"/> per group of the clicked edition.
        /// </summary>
        private void Edition_EditionClicked(object sender, EventArgs e)
        {
            var args = (EditionArgs)e;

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
