/*
 * String-only record for one sample: its name, short and detailed descriptions, per-language
 * solution entries, readme, preview image, directory, ID and group name.
 */
namespace GrapeCity.Apps.Tools.SamplesExplorer.Containers
{
    public class Sample
    {
        public string SampleName { get; set; }
        public string Description { get; set; }
        public string DetailedDescription { get; set; }
        public string CSSolution { get; set; }
        public string ReadMe { get; set; }
        public string PreviewImage { get; set; }
        public string VBSolution { get; set; }
        public string JSSolution { get; set; }

        public string SampleDir { get; set; }

        public string TSSolution { get; set; }
        public string ID { get; set; }
        public string GroupName { get; set; }
    }
}
