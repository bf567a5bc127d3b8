/*
 * Drives the editor's command bindings against a real catalog image and checks each result in both
 * the document model and the processing engine. Each test opens an Editor. An Editor is a
 * container with catalog editing registered and a DAMCommandMediatorContainer registered globally,
 * with one 80x60 image imported and selected so that its document is open; disposing it closes the
 * catalog. Engine reads a layer's engine position and enabled flag through a waitable operation on
 * the main queue, so it answers only after the operations queued before it. NextStep waits on the
 * CurrentStepChanged event, because history commands return before their handlers have finished.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.LoadImage.Models;
using Prism.Events;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.MainContent.Models;
using Sydalin.Layers.Models;
using Sydalin4.TopToolBar.Models;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Catalog
{
    /// <summary>
    /// The editor's commands on a catalog image opened as the program opens it: 016's main content
    /// (its loader and command bindings) over a new catalog, the image selected in the gallery.
    /// </summary>
    public class EditorCommandsTests
    {
        [Fact]
        public async Task LayersAreAddedHiddenMovedAndDeletedWithTheEngineAgreeing()
        {
            using (Editor editor = await Editor.OpenAsync("Layers"))
            {
                SydalinImageDocument document = editor.Document;
                // The layers panel's model, which binds the Layers commands.
                var panel = new LayersModel(editor.Container.Resolve<IImageReaderWrapper>(), new TextureLoader());
                panel.SetDocument(document);
                // A newly opened document holds exactly one layer, its base.
                ILayer baseLayer = document.Layers.Single();

                editor.Commands.LayersCommands.Add.Execute();
                ILayer added = document.CurrentLayer;
                // Add puts the new layer above the base, at engine position 1 and enabled, and
                // makes it the current layer.
                Assert.Equal((1, true), await Engine(document, added));

                // On an enabled layer this leaves it off in the engine, still at position 1.
                panel.ChangeLayerEnabled(added.ID);
                Assert.Equal((1, false), await Engine(document, added));

                // Moving the added layer onto the base layer's ID puts it first: the document
                // order becomes added, base, and the engine positions follow as 0 and 1.
                panel.MoveLayer(added.ID, baseLayer.ID);
                Assert.Equal(new[] { added.ID, baseLayer.ID }, document.Layers.Select(x => x.ID));
                Assert.Equal(0, (await Engine(document, added)).Position);
                Assert.Equal(1, (await Engine(document, baseLayer)).Position);

                panel.RemoveLayer(added.ID);
                // -1 is the position the engine reports for a layer it no longer holds; the base
                // moves back to 0.
                Assert.Equal(-1, (await Engine(document, added)).Position);
                Assert.Equal(0, (await Engine(document, baseLayer)).Position);
            }
        }

        [Fact]
        public async Task UndoingAHideShowsTheLayerAgainAndAChosenStepIsJumpedTo()
        {
            using (Editor editor = await Editor.OpenAsync("History"))
            {
                SydalinImageDocument document = editor.Document;
                // The top toolbar's model binds undo, redo and the history list's step.
                new TopToolbarModel(editor.DamContainer);
                // The step before any edit, kept as the target of the jump below.
                string original = document.HistoryService.CurrentHistoryStep.Guid;
                document.LayersService.AddAdjustmentLayerAfterCurrent(document, CancellationToken.None);
                ILayer added = document.CurrentLayer;
                document.LayersService.ChangeLayerEnabled(document, added.ID, CancellationToken.None);
                Assert.Equal((1, false), await Engine(document, added));

                // The wait starts before Undo runs, because Undo returns before the step has
                // changed.
                Task<string> undone = NextStep();
                editor.Commands.HistoryCommands.Undo.Execute();
                await undone;
                // Undo took back only the hide, so the layer is still there and enabled, in the
                // model and in the engine alike.
                Assert.Equal(LayerEnabledEnum.Enable, added.LayerEnabled);
                Assert.Equal((1, true), await Engine(document, added));

                Task<string> jumped = NextStep();
                // Jumping to the starting step goes back past both the hide and the add, so only
                // the base layer is left and the engine no longer holds the added layer.
                editor.Commands.HistoryCommands.HistoryStep.Execute(original);
                Assert.Equal(original, await jumped);
                Assert.Single(document.Layers);
                Assert.Equal(-1, (await Engine(document, added)).Position);
            }
        }

        [Fact]
        public async Task TheMaskAndImageCommandsActOnTheDocumentInTheEditor()
        {
            using (Editor editor = await Editor.OpenAsync("Image"))
            {
                SydalinImageDocument document = editor.Document;
                // The layers panel model is set on the document but not kept; the mask commands
                // below run with it in place.
                new LayersModel(editor.Container.Resolve<IImageReaderWrapper>(), new TextureLoader()).SetDocument(document);
                document.LayersService.AddAdjustmentLayerAfterCurrent(document, CancellationToken.None);

                editor.Commands.MaskCommands.FillMask.Execute();
                Assert.EndsWith("Mask Filled", document.HistoryService.CurrentHistoryStep.StepName);
                // The mask's preview, read back from the processing the mask commands act on first:
                // each preview the fill queued on the zoom queue is set once the queue gets here.
                await document.ProcessingManager.EnqueueOperationZoomAsync(new PauseOperation<bool>(_ => true));
                // The filled mask has the image's own 80x60 size.
                Assert.Equal((80, 60), (document.CurrentLayer.ImageMask.PixelWidth, document.CurrentLayer.ImageMask.PixelHeight));

                editor.Commands.ImageCommands.RotateRight.Execute();
                Assert.Equal(RotationAngle.Rotate90, document.FlipRotateImageManager.FlipRotateInfo.Angle);
                // Turning right by 90 degrees swaps the mask's width and height to 60x80, and the
                // turn is a history step of its own.
                Assert.Equal((60, 80), (document.CurrentLayer.ImageMask.PixelWidth, document.CurrentLayer.ImageMask.PixelHeight));
                Assert.Equal("Change orientation", document.HistoryService.CurrentHistoryStep.StepName);
            }
        }

        /// <summary>
        /// The Image menu's lens correction switches the develop filter's lens correction, which the
        /// layer's develop parameters (the menu's check mark) follow, and its undo too.
        /// </summary>
        [Fact]
        public async Task FixLensDistortionSwitchesTheDevelopFiltersLensCorrectionAndItsUndoSwitchesItBack()
        {
            using (Editor editor = await Editor.OpenAsync("Lens"))
            {
                SydalinImageDocument document = editor.Document;
                new TopToolbarModel(editor.DamContainer);
                // The develop filter's effects are searched for the auto lens correction
                // parameter; Single throws if there is none or more than one.
                IEffectDTO autoLensCorrection = document.CurrentLayer.FiltersGroup.FindFilter(FilterType.DEVELOP).SubFilters
                    .SelectMany(x => x.Effects).Single(x => x.ParamName == DevelopParameters.AutoLensCorrectionOn);

                // The argument 1 switches it on, and both the effect's value and the develop
                // parameter then read 1.
                editor.Commands.ImageCommands.FixLensDistortion.Execute(1);
                Assert.Equal((1d, 1d), (autoLensCorrection.Value, document.CurrentLayer.DevelopParameters.FixLensDistortion));

                Task<string> undone = NextStep();
                editor.Commands.HistoryCommands.Undo.Execute();
                await undone;
                Assert.Equal(0, document.CurrentLayer.DevelopParameters.FixLensDistortion);
            }
        }

        [Fact]
        public async Task ADocumentSavedAsAPackageOpensAgainWithItsLayersAndEdits()
        {
            using (Editor editor = await Editor.OpenAsync("Package"))
            {
                SydalinImageDocument document = editor.Document;
                document.LayersService.AddAdjustmentLayerAfterCurrent(document, CancellationToken.None);
                document.LayersService.SetLayerName(document, document.CurrentLayer.ID, "Sky", CancellationToken.None);
                document.LayersService.ChangeLayerEnabled(document, document.CurrentLayer.ID, CancellationToken.None);
                // The names are taken before saving so they can be compared with the document
                // loaded from the package.
                var names = document.Layers.Select(x => x.Name).ToList();
                var loadManager = editor.Container.Resolve<ILoadManager<SydalinImageDocument>>();
                var documentManager = editor.Container.Resolve<IDocumentManager>();
                string path = Path.Combine(editor.Folder, "harbour.lmnr");

                // What Save does with the path chosen; Open tells a package from an image.
                Assert.True(loadManager.SaveDocument(documentManager, document, path));
                // The saved .lmnr file is recognised as a document to load, and the source PNG is
                // not.
                Assert.True(loadManager.CheckLoadingFileDocument(path));
                Assert.False(loadManager.CheckLoadingFileDocument(document.ImagePath));

                Task<IImageDocument> opened = CatalogEditTests.NextDocument();
                SydalinImageDocument loaded = await editor.Content.Loader.LoadDocumentAsync(path, documentManager);
                // The loader's result is the same object the open notification carries and the one
                // the DAM container reports as current.
                Assert.Same(loaded, await opened);
                Assert.Same(loaded, editor.DamContainer.CurrentImageDocument);
                Assert.Equal(names, loaded.Layers.Select(x => x.Name));
                Assert.Equal(LayerEnabledEnum.DisableByUser, loaded.Layers.Last().LayerEnabled);
                // Four history entries: the starting step and the three edits made above.
                Assert.Equal(4, loaded.HistoryService.GetHistoryList().Count());
                // The hidden "Sky" layer comes back at engine position 1, switched off.
                Assert.Equal((1, false), await Engine(loaded, loaded.Layers.Last()));

                // A file that is no package opens nothing and leaves no document in the editor.
                Assert.Null(await editor.Content.Loader.LoadDocumentAsync(document.ImagePath, documentManager));
                Assert.Null(editor.DamContainer.CurrentImageDocument);
            }
        }

        /// <summary>
        /// The layer's place among its siblings and whether it is on, as the engine has them once the
        /// operations sent before are done.
        /// </summary>
        private static Task<(int Position, bool IsEnabled)> Engine(IImageDocument document, ILayer layer)
        {
            // The lambda runs against the engine's processing on the main queue, so its reading
            // reflects every operation queued there before it; a layer the engine lacks gives
            // position -1.
            return document.ProcessingManager.EnqueueOperationMainAsync(new PauseOperation<(int, bool)>(processing => (processing.GetLayerPosition(layer.ID), processing.IsLayerEnabled(layer.ID))));
        }

        /// <summary>
        /// The step the history goes to next, once the catalog has been told (the history commands'
        /// handlers run without being awaited).
        /// </summary>
        private static async Task<string> NextStep()
        {
            // RunContinuationsAsynchronously keeps the awaiting code from running inline inside
            // the event publisher's call to TrySetResult.
            var changed = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            CurrentStepChanged stepChanged = EventContainer.EventInstance.EventAggregator.GetEvent<CurrentStepChanged>();
            // The true argument keeps a strong reference to the handler while the wait lasts;
            // TrySetResult keeps only the first step if more than one arrives.
            SubscriptionToken token = stepChanged.Subscribe(stepId => changed.TrySetResult(stepId), true);
            try
            {
                // If no step change comes within 30 seconds, a TimeoutException is thrown instead
                // of waiting forever.
                await Task.WhenAny(changed.Task, Task.Delay(TimeSpan.FromSeconds(30)));
                return changed.Task.IsCompleted ? changed.Task.Result : throw new TimeoutException();
            }
            finally
            {
                // Unsubscribing in finally removes the handler from the shared event, whether the
                // wait succeeded or timed out.
                stepChanged.Unsubscribe(token);
            }
        }

        /// <summary>
        /// One opened catalog and its document, for one test; its properties are set only by
        /// OpenAsync.
        /// </summary>
        private sealed class Editor : IDisposable
        {
            public IUnityContainer Container { get; private set; }

            public DAMContainer DamContainer { get; private set; }

            public IDAMCommandMediatorContainer Commands { get; private set; }

            public MainContentModel Content { get; private set; }

            public SydalinImageDocument Document { get; private set; }

            public string Folder { get; private set; }

            public static async Task<Editor> OpenAsync(string name)
            {
                // The command container is kept on the Editor and also registered globally, so the
                // commands the tests execute are the ones the bindings use.
                var editor = new Editor { Container = CatalogEditTests.RegisterCatalogEditing(), Commands = new DAMCommandMediatorContainer() };
                CommandMediatorContainer.Instance.RegisterMediatorContainer(editor.Commands);
                // The test's name gives it a folder of its own under the app data folder.
                editor.Folder = Path.Combine(TestEnvironment.AppDataFolder, name);
                string photos = Path.Combine(editor.Folder, "Photos");
                Directory.CreateDirectory(photos);
                CoreDocument.WriteImage(Path.Combine(photos, "harbour.png"), 80, 60);
                editor.DamContainer = await CatalogEditTests.OpenCatalogAsync(editor.Container, editor.Folder, photos);
                editor.Content = new MainContentModel(editor.Container.Resolve<IImageLoader>(), editor.Container.Resolve<IDAMPathsProvider>(), editor.DamContainer);
                // The gallery holds exactly the one image written; selecting it opens the image's
                // document, cast to the concrete type the tests use.
                editor.Document = (SydalinImageDocument)await CatalogEditTests.SelectAsync(editor.DamContainer, editor.DamContainer.GalleryManager.Images.Single());
                return editor;
            }

            public void Dispose()
            {
                CatalogEditTests.CloseCatalog(Container);
            }
        }
    }
}
