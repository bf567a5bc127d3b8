// Stand-in for the native catalog database (DBCore): a state of an image's edit history, the
// serialized edit with its hash, crop, orientation and the resource files it uses.
using System.Collections.Generic;
using std;

namespace dbcore
{
    public unsafe struct DBImgHistoryState
    {
        internal int _id;

        private StateRecord Record
        {
            get { return NativeObjects.Get<StateRecord>(_id); }
        }

        /// <summary>
        /// A new state, not yet in the catalog: SetImageStates puts it there.
        /// </summary>
        public static NativeHistoryStateRef Create(char* guid, char* name, char* data, char* hash, bool isOriginal, char* cropInfo, long imageOrientation)
        {
            StateRecord record = new StateRecord
            {
                Guid = new string(guid),
                Name = new string(name),
                Data = new string(data),
                Hash = new string(hash),
                IsOriginal = isOriginal,
                CropInfo = new string(cropInfo),
                ImageOrientation = imageOrientation
            };
            return NativeObjects.Share<NativeHistoryStateRef, DBImgHistoryState>(record);
        }

        public void AddResourceName(char* resourceName)
        {
            Record.ResourcesNames.Add(new string(resourceName));
        }

        public string GetGuid()
        {
            return Record.Guid;
        }

        public string GetName()
        {
            return Record.Name;
        }

        public string GetData()
        {
            return Record.Data;
        }

        public string GetHash()
        {
            return Record.Hash;
        }

        public bool GetIsOriginal()
        {
            return Record.IsOriginal;
        }

        public string GetCropInfo()
        {
            return Record.CropInfo;
        }

        public long GetImageOrientation()
        {
            return Record.ImageOrientation;
        }

        public IList<string> GetResourcesNames()
        {
            return Record.ResourcesNames;
        }
    }
}
