using System.Collections.Generic;
using System.Linq;
using Configurator.LayoutModels.Extensions;
using Configurator.Shared.Models;
using Configurator.Shared.Models.LayoutModel;

namespace Configurator.Core.Helpers.AfterMaps
{
    /// <summary>
    /// Provides methods for mapping menu item component properties after the main mapping process.
    /// </summary>
    public static class MenuItemAfterMaps
    {
        /// <summary>
        /// Removes the unnecessary frames in menuItem frame list.
        /// </summary>
        /// <param name="frames">MenuItem frames.</param>
        public static void RemoveUnnecessaryFrames(List<Frame> frames)
        {
            // Only frames bound to an IO container that hold no IO items are removed; frames
            // without a container name are always kept.
            var framesToRemove = frames
                .Where(frame => frame.IoContainerName != null && !frame.FindAllIoItems().Any())
                .ToList();
            
            // The removal list is built first, because removing from the frames list while
            // enumerating it would throw.
            foreach (var emptyFrame in framesToRemove)
                frames.Remove(emptyFrame);
        }

        /// <summary>
        /// Set frames containing menu item name.
        /// </summary>
        /// <param name="menuItem">Menu menuItem.</param>
        public static void SetFramesContainingMenuItemName(MenuItem menuItem)
        {
            foreach (var frame in menuItem.Frames)
                frame.MenuItemLocalizationKey = menuItem.LocalizationKey;
        }
    }
}
