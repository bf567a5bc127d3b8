/*
 * Groups the file-related command mediators; each is created on its first read and cached in a
 * backing field. Most properties are virtual, and the protected setters let subclasses put in
 * their own mediators. Setting a property to null makes the next read build a fresh plain
 * CommandMediator. The two folder properties are not virtual and default to mediator subclasses
 * whose Execute opens a folder instead of calling ActionExecute.
 */
using Common.Infrastructure.Mediators.Base;
using Common.Infrastructure.Models.File;

namespace Common.Infrastructure.Mediators.Abstract
{
    public class FilesCommandManager
    {
        /// <summary>
        /// The backing fields stay null until the first read or a protected set; the getters below
        /// fill them.
        /// </summary>
        private CommandMediator _openWorkspacesFolder;
        private CommandMediator _openPresetsFolder;
        private CommandMediator _exportToPlugin;
        private CommandMediator _export;
        private CommandMediator _email;
        private CommandMediator _smugMug;
        private CommandMediator _open;
        private CommandMediator _print;
        private CommandMediator _save;
        private CommandMediator _saveAsync;
        private CommandMediator _close;

        public virtual CommandMediator Email
        {
            get
            {
                // The ?? with an assignment creates the mediator on the first read and returns the
                // cached one afterwards, so handlers assigned to ActionExecute stay in place
                // across reads.
                return _email ?? (_email = new CommandMediator());
            }
            protected set
            {
                _email = value;
            }
        }

        public virtual CommandMediator SmugMug
        {
            get
            {
                return _smugMug ?? (_smugMug = new CommandMediator());
            }
            protected set
            {
                _smugMug = value;
            }
        }

        public virtual CommandMediator Export
        {
            get
            {
                return _export ?? (_export = new CommandMediator());
            }
            protected set
            {
                _export = value;
            }
        }

        public virtual CommandMediator ExportToPlugin
        {
            get
            {
                return _exportToPlugin ?? (_exportToPlugin = new CommandMediator());
            }
            protected set
            {
                _exportToPlugin = value;
            }
        }

        public virtual CommandMediator Open
        {
            get
            {
                return _open ?? (_open = new CommandMediator());
            }
            protected set
            {
                _open = value;
            }
        }

        public virtual CommandMediator Print
        {
            get
            {
                return _print ?? (_print = new CommandMediator());
            }
            protected set
            {
                _print = value;
            }
        }

        public virtual CommandMediator Save
        {
            get
            {
                return _save ?? (_save = new CommandMediator());
            }
            protected set
            {
                _save = value;
            }
        }

        public virtual CommandMediator SaveAsync
        {
            get {
                return _saveAsync ?? (_saveAsync = new CommandMediator());
            }
            protected set
            {
                _saveAsync = value;
            }
        }

        public virtual CommandMediator Close
        {
            get
            {
                return _close ?? (_close = new CommandMediator());
            }
            protected set
            {
                _close = value;
            }
        }

        /// <summary>
        /// Not virtual: a subclass can replace the instance through the setter but cannot override
        /// the getter.
        /// </summary>
        public CommandMediator OpenWorkspacesFolder
        {
            get
            {
                // The default is OpenWorkspacesFolderModel, whose Execute override opens the
                // workspaces folder when it exists and ignores ActionExecute.
                return _openWorkspacesFolder ?? (_openWorkspacesFolder = new OpenWorkspacesFolderModel());
            }
            protected set
            {
                _openWorkspacesFolder = value;
            }
        }

        public CommandMediator OpenPresetsFolder
        {
            get
            {
                // Same for presets: OpenPresetsFolderModel opens the Data/Looks/Users folder under
                // the app settings folder.
                return _openPresetsFolder ?? (_openPresetsFolder = new OpenPresetsFolderModel());
            }
            protected set
            {
                _openPresetsFolder = value;
            }
        }
    }
}
