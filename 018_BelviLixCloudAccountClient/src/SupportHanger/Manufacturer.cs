/*
 * Id and name pair read from an access item's Manufacturers JSON list.
 */
namespace BelviLix.Cloud.Account.Client.SupportHanger
{
    public class Manufacturer
    {
        public string Id { get; set; }
        
        public string Name { get; set; }
    }
}
