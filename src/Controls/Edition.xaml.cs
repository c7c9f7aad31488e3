/*
 * A button control for one product edition that raises EditionClicked when clicked. The
 * constructor picks the button's style from the edition's XML attributes and keeps the element and
 * the sample and demo arrays. The click handler packs those three into EditionArgs for
 * subscribers.
 */
using Newtonsoft.Json.Linq;
using GrapeCity.Apps.Tools.SamplesExplorer.Containers.EventArgs;
using GrapeCity.Apps.Tools.SamplesExplorer.Operations;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Controls
{
    public partial class Edition : UserControl
    {
        public delegate void EditionClickedEventHandler(object sender, EventArgs e);

        public event EditionClickedEventHandler EditionClicked;

        JArray _samples;
        JArray _demos;
        XElement _editionElement;

        public Edition(XElement editionElement, JArray samples, JArray demos)
        {
            InitializeComponent();

            if (editionElement != null)
            {
                // The Style attribute applies when either array has items, otherwise
                // DisabledStyle; e.g. null samples with an empty demos array gives DisabledStyle,
                // since null?.Count > 0 is false.
                eBtn.Style = (samples?.Count > 0 || demos?.Count > 0) ? ResourceOps.GetStyle(editionElement.Attribute("Style").Value) : ResourceOps.GetStyle(editionElement.Attribute("DisabledStyle").Value);
                _samples = samples;
                _demos = demos;
                _editionElement = editionElement;
            }
        }
        private void eBtn_Click(object sender, RoutedEventArgs e)
        {
            var arg = new EditionArgs
            {
                Demos = _demos,
                Edition = _editionElement,
                Samples = _samples
            };

            OnEditionClicked(arg);
        }

        protected virtual void OnEditionClicked(EventArgs e)
        {
            EditionClicked?.Invoke(this, e);
        }
    }
}
