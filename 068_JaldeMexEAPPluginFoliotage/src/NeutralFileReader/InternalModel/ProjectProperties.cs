/*
 * Holds the project, author and company details as plain strings, with one settable property each.
 * The constructor sets every one to an empty string, so readers get "" rather than null for any
 * detail never assigned, though a caller can still assign null afterwards.
 */
namespace JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel
{
    internal class ProjectProperties
    {
        #region Getter/Setter

        public string Name { set; get; }
        public string Place { set; get; }
        public string CustomerName { set; get; }
        public string Revision { set; get; }
        public string AuthorName { set; get; }
        public string AuthorPhone { set; get; }
        public string AuthorMobile { set; get; }

        public string CompanyName { set; get; }
        public string CompanyStreet { set; get; }
        public string CompanyCity { set; get; }
        public string CompanyZipcode { set; get; }
        public string CompanyPhone { set; get; }
        public string CompanyWebsite { set; get; }

        #endregion Setter/Getter

        /// <summary>
        /// All thirteen properties are reset here, so a property added above needs its own line
        /// here to get the same empty default.
        /// </summary>
        public ProjectProperties()
        {
            this.Name = "";
            this.Place = "";
            this.CustomerName = "";
            this.Revision = "";

            this.AuthorName = "";
            this.AuthorPhone = "";
            this.AuthorMobile = "";

            this.CompanyName = "";
            this.CompanyStreet = "";
            this.CompanyCity = "";
            this.CompanyZipcode = "";
            this.CompanyPhone = "";
            this.CompanyWebsite = "";
        }
    }
}
