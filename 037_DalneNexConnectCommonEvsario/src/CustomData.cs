/*
 * Holds a project and product identifier pair that prints as serialized text.
 */
namespace DalneNex.Connect.Common.Evsario
{
    public class CustomData
    {
        public string ProjectId { get; set; }
        public string ProductId { get; set; }

        /// <summary>
        /// Replaces the default type-name output with the serializer's text for this instance.
        /// </summary>
        public override string ToString()
        {
            return BelviLix.Plugins.JSonSerializeUtils.SerializeObject(this);
        }
    }
}
