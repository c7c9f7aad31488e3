using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using GrapeCity.Apps.Tools.SamplesExplorer.Containers.EventArgs;
using GrapeCity.Apps.Tools.SamplesExplorer.Operations;
using GrapeCity.Apps.Tools.SamplesExplorer.Variables;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Button = System.Windows.Controls.Button;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Controls
{
    /// <summary>
    /// SamplesGroupControl
    /// </summary>
    public partial class SamplesGroupControl : UserControl
    {
        public delegate void SampleClickedEventHandler(object sender, EventArgs e);
        public delegate void SearchCompletedEventHandler(object sender, EventArgs e);

        public event SampleClickedEventHandler SampleClicked;
        public event SearchCompletedEventHandler SearchCompleted;


        /// <summary>
        /// Constructor, loads and sets groups and samples.
        /// </summary>
        /// <param name="group">Group to set to the control</param>
        public SamplesGroupControl(JToken group)
        {
            InitializeComponent();

            groupBlock.Text = group["Group"].ToString();

            var samples = group["Samples"] as JArray;
            // Ordinal sort by name, so buttons appear alphabetically within the group; a sample
            // missing "SampleName" throws here.
            var sortedSamples = samples.OrderBy(s => s["SampleName"].ToString()).ToArray();

            foreach (var sample in sortedSamples)
            {
                // Only samples whose readme file exists on disk get a button, so a group can end
                // up with none.
                if (File.Exists(sample["ReadMe"].ToString()))
                {
                    // The global counter keeps button names unique across all group controls, not
                    // just this one.
                    var btn = new Button
                    {
                        Name = "SampleButton" + GlobalVariables.SampleNumber,
                        Style = Application.Current.Resources["sampleBtnStyleNew"] as Style,
                        Tag = sample["ID"].ToString(),
                        Content = sample["SampleName"].ToString(),
                        ToolTip = Application.Current.Resources["ClickVSTxt"] as string,
                    };

                    btn.Click += Btn_Click;
                    SamplesPanelMain.Children.Add(btn);
                    GlobalVariables.SampleNumber += 1;
                }
            }
        }

        /// <summary>
        /// Every sample button on every group is assigned this click event. Sets the <see cref="SampleClickArg"/>'s <see cref="SampleClickArg.SampleID"/> and invokes the <see cref="SampleClicked"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void Btn_Click(object sender, RoutedEventArgs e)
        {
            // Tag holds the sample ID set at construction, which the host uses to find the sample.
            OnSampleClicked(new SampleClickArg { SampleID = ((Button)sender).Tag.ToString() });
        }

        /// <summary>
        /// Searching function that takes the text from <see cref="GlobalVariables.SearchText"/> and reacts by showing/hiding groups that contain sample buttons relevant to that search text. 
        /// </summary>
        public void Search()
        {
            //Do this so that we don't modify collection
            var buttons = SamplesPanelMain.Children.OfType<Button>()?.ToList();

            // A group with no buttons is left untouched and raises no SearchCompleted event.
            if (buttons == null || buttons.Count() == 0)
            {
                return;
            }

            //Reaching every sample
            var resultSamples =
                GlobalVariables.Samples.SelectTokens("$[*].SampleGroups[*].Samples[*]");


            List<string> matches = new List<string>();

            //Finding matches based on sample name, description, details
            foreach (JToken jt in resultSamples)
            {
                var name = jt["SampleName"].ToString().ToLower();
                var description = jt["Description"].ToString().ToLower();
                var details = jt["DetailedDescription"].ToString().ToLower();
                // Case-insensitive substring match on name, description or detailed description;
                // an empty search text matches everything.
                if (name.Contains(GlobalVariables.SearchText.ToLower()) || description.Contains(GlobalVariables.SearchText.ToLower()) || details.Contains(GlobalVariables.SearchText.ToLower()))
                {
                    matches.Add(jt["ID"].ToString());
                }
            }

            //Show buttons based on finding "matches"
            foreach (var btn in buttons)
            {
                //If the search text is empty, all samples should be shown
                if (string.IsNullOrEmpty(GlobalVariables.SearchText))
                {
                    btn.Style = Application.Current.Resources["sampleBtnStyleNew"] as Style;
                }
                else //Normal check for whether or not a button should be hidden/shown
                {
                    // When nothing anywhere matches, every button is shown rather than hiding all
                    // samples.
                    if (matches.Count() == 0)
                    {
                        btn.Style = Application.Current.Resources["sampleBtnStyleNew"] as Style;
                    }
                    else
                    {
                        if (matches.Contains(btn.Tag.ToString()))
                        {
                            btn.Style = Application.Current.Resources["sampleBtnStyleNew"] as Style;
                        }
                        else
                        {
                            btn.Style = Application.Current.Resources["sampleBtnStyleNewHidden"] as Style;
                        }
                    }
                }
            }

            /// If all sample buttons are hidden, hide this group control, otherwise make sure the group is showing
            if (buttons.All(s => s.Style == (Application.Current.Resources["sampleBtnStyleNewHidden"] as Style)))
            {
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.Visibility = Visibility.Visible;
            }

            // Raised after every non-empty search so the host can react once all buttons are
            // updated.
            OnSearchCompleted(EventArgs.Empty);
        }

        protected virtual void OnSampleClicked(EventArgs e)
        {
            SampleClicked?.Invoke(this, e);
        }

        protected virtual void OnSearchCompleted(EventArgs e)
        {
            SearchCompleted?.Invoke(this, e);
        }
    }
}
