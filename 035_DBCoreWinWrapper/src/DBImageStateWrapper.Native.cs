/*
 * Makes a native history state from managed state data. The five text fields are marshalled, the
 * native state is created from them, and then each resource name is added one at a time.
 */
using System.Collections.Generic;
using dbcore;
using msclr.interop;

namespace DBCoreWinWrapper
{
    public unsafe partial class DBImageStateWrapper
    {
        /// <summary>
        /// A new native state with the fields of the data, to be put into an image's history with
        /// DBReactorWrapper.SetImageStates.
        /// </summary>
        public DBImageStateWrapper(IDBImageStateData data)
        {
            char* guid;
            char* name;
            char* stateData;
            char* hash;
            char* cropInfo;
            // Create is called inside all five using scopes, while each marshaler is still
            // undisposed.
            using (new UnicodeStringMarshaler(&guid, data.Guid))
            using (new UnicodeStringMarshaler(&name, data.Name))
            using (new UnicodeStringMarshaler(&stateData, data.Data))
            using (new UnicodeStringMarshaler(&hash, data.Hash))
            using (new UnicodeStringMarshaler(&cropInfo, data.CropInfo))
            {
                imageHistoryState = new ImageHistoryStateHandle(DBImgHistoryState.Create(guid, name, stateData, hash, data.IsOriginal, cropInfo, data.ImageOrientation));
            }

            // A null resource list is read as an empty one, so the state gets no resource names.
            foreach (OSPath resourceName in data.ResourcesNames ?? new List<OSPath>())
            {
                char* nativeName;
                // Each resource is stored by its Windows path string, and the native pointer is
                // used only inside its own using scope.
                using (new UnicodeStringMarshaler(&nativeName, resourceName.WinPath))
                {
                    imageHistoryState.op_MemberSelection()->AddResourceName(nativeName);
                }
            }
        }
    }
}
