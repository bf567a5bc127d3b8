// Stand-in for the native catalog database (DBCore): the catalog a reactor opens. Its tables live
// in memory; Save writes them to the catalog file and Open reads them back, in a plain binary
// format of the stand-in's own.
using System.Collections.Generic;
using System.IO;

namespace dbcore
{
    internal class Catalog
    {
        private const string FileTag = "DBCore stand-in catalog";
        private const int FileVersion = 3;

        private readonly string _filePath;
        private long _lastId;

        public int AppMajorVersion;
        public readonly Dictionary<long, ImageRecord> Images = new Dictionary<long, ImageRecord>();
        public readonly Dictionary<long, PathRecord> Paths = new Dictionary<long, PathRecord>();
        public readonly Dictionary<long, UserAttribRecord> UserAttribs = new Dictionary<long, UserAttribRecord>();
        public readonly Dictionary<long, ExivAttribRecord> ExivAttribs = new Dictionary<long, ExivAttribRecord>();
        public readonly List<FavoriteAliasRecord> FavoriteAliases = new List<FavoriteAliasRecord>();
        public readonly Dictionary<long, EntityRecord> Filters = new Dictionary<long, EntityRecord>();
        public readonly Dictionary<long, EntityRecord> RefFolders = new Dictionary<long, EntityRecord>();
        public readonly Dictionary<long, ImageStatesRecord> ImageStates = new Dictionary<long, ImageStatesRecord>();

        private Catalog(string filePath, int appMajorVersion)
        {
            _filePath = filePath;
            AppMajorVersion = appMajorVersion;
        }

        /// <summary>
        /// Reads the catalog file when there is one; otherwise the catalog starts empty and the
        /// file is made on the first Save.
        /// </summary>
        public static Catalog Open(string filePath, int appMajorVersion)
        {
            Catalog catalog = new Catalog(filePath, appMajorVersion);
            if (File.Exists(filePath))
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(filePath)))
                {
                    catalog.Read(reader);
                }
            }
            return catalog;
        }

        public long NextId()
        {
            return ++_lastId;
        }

        /// <summary>
        /// The image's EXIF row, made empty the first time it is asked for.
        /// </summary>
        public ExivAttribRecord ExivAttribOf(long imageId)
        {
            ExivAttribRecord exivAttrib;
            if (!ExivAttribs.TryGetValue(imageId, out exivAttrib))
            {
                exivAttrib = new ExivAttribRecord { ImageId = imageId };
                ExivAttribs.Add(imageId, exivAttrib);
            }
            return exivAttrib;
        }

        public void Save()
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(_filePath)))
            {
                writer.Write(FileTag);
                writer.Write(FileVersion);
                writer.Write(AppMajorVersion);
                writer.Write(_lastId);
                writer.Write(Paths.Count);
                foreach (PathRecord path in Paths.Values)
                {
                    writer.Write(path.Id);
                    writer.Write(path.Path);
                }
                writer.Write(Images.Count);
                foreach (ImageRecord image in Images.Values)
                {
                    writer.Write(image.Id);
                    writer.Write(image.Guid);
                    writer.Write(image.PathId);
                    foreach (long value in UserAttribs[image.Id].Values)
                    {
                        writer.Write(value);
                    }
                }
                writer.Write(FavoriteAliases.Count);
                foreach (FavoriteAliasRecord alias in FavoriteAliases)
                {
                    writer.Write((int)alias.EntityType);
                    writer.Write(alias.EntityId);
                }
                writer.Write(RefFolders.Count);
                foreach (EntityRecord folder in RefFolders.Values)
                {
                    writer.Write(folder.Id);
                    writer.Write(folder.PathId);
                }
                writer.Write(ImageStates.Count);
                foreach (KeyValuePair<long, ImageStatesRecord> imageStates in ImageStates)
                {
                    writer.Write(imageStates.Key);
                    writer.Write(imageStates.Value.CurrentIndex);
                    writer.Write(imageStates.Value.States.Count);
                    foreach (StateRecord state in imageStates.Value.States)
                    {
                        WriteState(writer, state);
                    }
                }
            }
        }

        private void Read(BinaryReader reader)
        {
            // Version 2 files were written before the catalog kept edit histories.
            int version = reader.ReadString() == FileTag ? reader.ReadInt32() : 0;
            if (version != FileVersion && version != 2)
            {
                throw new InvalidDataException("Not a catalog file: " + _filePath);
            }
            // The version of the program that last wrote it; the one opening it now is kept instead.
            reader.ReadInt32();
            _lastId = reader.ReadInt64();
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                PathRecord path = new PathRecord { Id = reader.ReadInt64(), Path = reader.ReadString() };
                Paths.Add(path.Id, path);
            }
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                ImageRecord image = new ImageRecord { Id = reader.ReadInt64(), Guid = reader.ReadString(), PathId = reader.ReadInt64() };
                UserAttribRecord userAttrib = new UserAttribRecord { ImageId = image.Id };
                for (int column = 0; column < userAttrib.Values.Length; column++)
                {
                    userAttrib.Values[column] = reader.ReadInt64();
                }
                Images.Add(image.Id, image);
                UserAttribs.Add(image.Id, userAttrib);
            }
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                FavoriteAliases.Add(new FavoriteAliasRecord { EntityType = (EntityType)reader.ReadInt32(), EntityId = reader.ReadInt64() });
            }
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                EntityRecord folder = new EntityRecord { Id = reader.ReadInt64(), PathId = reader.ReadInt64() };
                RefFolders.Add(folder.Id, folder);
            }
            for (int count = version == 2 ? 0 : reader.ReadInt32(); count > 0; count--)
            {
                long imageId = reader.ReadInt64();
                ImageStatesRecord imageStates = new ImageStatesRecord { CurrentIndex = reader.ReadInt64() };
                for (int stateCount = reader.ReadInt32(); stateCount > 0; stateCount--)
                {
                    imageStates.States.Add(ReadState(reader));
                }
                ImageStates.Add(imageId, imageStates);
            }
        }

        private static void WriteState(BinaryWriter writer, StateRecord state)
        {
            writer.Write(state.Guid);
            writer.Write(state.Name);
            writer.Write(state.Data);
            writer.Write(state.Hash);
            writer.Write(state.IsOriginal);
            writer.Write(state.CropInfo);
            writer.Write(state.ImageOrientation);
            writer.Write(state.ResourcesNames.Count);
            foreach (string resourceName in state.ResourcesNames)
            {
                writer.Write(resourceName);
            }
        }

        private static StateRecord ReadState(BinaryReader reader)
        {
            StateRecord state = new StateRecord
            {
                Guid = reader.ReadString(),
                Name = reader.ReadString(),
                Data = reader.ReadString(),
                Hash = reader.ReadString(),
                IsOriginal = reader.ReadBoolean(),
                CropInfo = reader.ReadString(),
                ImageOrientation = reader.ReadInt64()
            };
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                state.ResourcesNames.Add(reader.ReadString());
            }
            return state;
        }
    }
}
