/*
 * Moves an image's edit history between the catalog and managed code. SetImageStates collects a
 * handle from each state wrapper, pins an array of their native pointers and gives the whole list
 * to the reactor in one call. GetImageStates reads each stored state through a short-lived handle
 * and copies its fields into a DBImageStateData. Both methods borrow an image handle from the
 * image wrapper and dispose it in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using dbcore;
using std;

namespace DBCoreWinWrapper
{
    public unsafe partial class DBReactorWrapper
    {
        /// <summary>
        /// Replaces the image's edit history with the states, oldest first, and marks the state at
        /// CurrentStateIndex as the one in use.
        /// </summary>
        public void SetImageStates(SetImageStatesDTO imageStates)
        {
            // The list holds every handle taken from the states, so the finally block can dispose
            // all of them even if a later step throws.
            List<ImageHistoryStateHandle> handles = new List<ImageHistoryStateHandle>();
            ImageHandle imageHandle = null;
            imageStates.Image.GetDBImagePtr(ref imageHandle);
            try
            {
                foreach (IDBImageStateWrapper state in imageStates.States)
                {
                    ImageHistoryStateHandle handle = null;
                    state.GetImageHistoryState(ref handle);
                    handles.Add(handle);
                }

                // The raw pointers come out of the handles in the same order as the states. For
                // example, three states with CurrentStateIndex 2 make the newest one current.
                NativeHistoryStateRef*[] pointers = new NativeHistoryStateRef*[handles.Count];
                for (int index = 0; index < handles.Count; index++)
                {
                    pointers[index] = handles[index].GetHandle();
                }
                // Pinning stops the garbage collector from moving the array during the native
                // call. With no states the array is empty, so the native call gets a null pointer
                // and a count of 0.
                fixed (NativeHistoryStateRef** nativeStates = pointers)
                {
                    _dbReactor.op_MemberSelection()->SetImageStates(imageHandle.GetPointer(), nativeStates, pointers.Length, imageStates.CurrentStateIndex);
                }
            }
            finally
            {
                // This method disposes every handle it received, both the state handles and the
                // image handle.
                handles.ForEach(handle => handle.Dispose());
                imageHandle.Dispose();
            }
        }

        /// <summary>
        /// The image's edit history, oldest first, and the index of the state in use; no states
        /// and -1 for an image never edited.
        /// </summary>
        public IList<IDBImageStateData> GetImageStates(IDBImageWrapper image, out long currentStateIndex)
        {
            ImageHandle imageHandle = null;
            image.GetDBImagePtr(ref imageHandle);
            try
            {
                DBReactor* reactor = _dbReactor.op_MemberSelection();
                // The index is read before the states and is returned with them unchanged.
                currentStateIndex = reactor->GetCurrentImageStateIndex(imageHandle.GetPointer());
                int count = reactor->GetImageStateCount(imageHandle.GetPointer());
                List<IDBImageStateData> states = new List<IDBImageStateData>(count);
                for (int index = 0; index < count; index++)
                {
                    // Each state's fields are copied into managed data while its handle is open,
                    // so no native state is held after its loop step.
                    using (ImageHistoryStateHandle handle = new ImageHistoryStateHandle(reactor->GetImageState(imageHandle.GetPointer(), index)))
                    {
                        DBImgHistoryState* state = handle.op_MemberSelection();
                        states.Add(new DBImageStateData
                        {
                            Guid = state->GetGuid(),
                            Name = state->GetName(),
                            Data = state->GetData(),
                            Hash = state->GetHash(),
                            IsOriginal = state->GetIsOriginal(),
                            CropInfo = state->GetCropInfo(),
                            ImageOrientation = state->GetImageOrientation(),
                            ResourcesNames = state->GetResourcesNames().Select(name => new OSPath(name)).ToList()
                        });
                    }
                }
                return states;
            }
            finally
            {
                imageHandle.Dispose();
            }
        }
    }
}
