/*
 * Holds a cached folder's name, id and depth Level, which BackItUpStoreHelper uses as its cache
 * key.
 */
namespace Elnolin.Helper
{
    public class BIUFolderMetadata
    {
        public BIUFolderMetadata(string name, string id)
        {
            this.Name = name;
            this.Id = id;
        }

        public string Name { get; set; }
        public string Id { get; set; }
        public int Level { get; set; }
    }
}
