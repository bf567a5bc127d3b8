/*
 * Immutable description of a preset group: id, name, standard, hidden and deletable flags, an
 * image path, and an optional group path that defaults to an empty string. The constructor takes
 * isStandartPreset before isHidden, unlike the property order.
 */
namespace Common.Core.DataModels
{
    public class GroupPreset
    {
        public int Id { get; }
        public string Name { get; }
        public bool IsHidden { get; }
        public bool IsCanDelete { get; }
        public bool IsStandartPreset { get; }
        public string PathToImage { get; }

        public string PathToPresetsGroup { get; }

        public GroupPreset(int id, string name, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup = "")
        {
            this.Id = id;
            this.Name = name;
            this.IsHidden = isHidden;
            this.IsStandartPreset = isStandartPreset;
            this.IsCanDelete = isCanDelete;
            this.PathToImage = pathToImage;
            this.PathToPresetsGroup = pathToPresetsGroup;
        }
    }
}
