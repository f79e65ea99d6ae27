/*
 * Narrows parsed software and hardware metadata to one software version and one hardware version,
 * then reshapes the resulting component tree. FilterSoftwares picks the requested software and
 * follows its DiffFor links back to a base entry, returning the chain with the base first.
 * UpdateSoftwaresForExtendedHardware appends the requested hardware version to the Version text of
 * entries it inherits from, so that the version matching in UpdateSoftwaresForHardware also picks
 * those entries up. UpdateSoftwaresForHardware merges the matching hardware remove, add and modify
 * lists into each software, and can apply a spec to the last software. The remaining public
 * methods swap placeholder components for the net added items and prune custom IO items that no
 * table declares.
 */
using EnsureThat;
using MetadataGenerator.BaseExtension;
using MetadataGenerator.Extensions;
using NLog;
using MetadataGenerator.SpecExp;

namespace MetadataGenerator.Helpers
{
    using Hardware = MetadataGenerator.BaseExtension.Hardware;

    public class ComponentFilter : IComponentFilter
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns true as soon as one entry's expanded Version list contains hardwareVersion; a
        /// null or empty list gives false. Unlike the Update methods, this method does not
        /// upper-case hardwareVersion.
        /// </summary>
        public bool HardwareExistsInHardwareVersions(List<Hardware> hardwares, string hardwareVersion)
        {
            // Hardware is not defined in xml file
            if (hardwares == null)
            {
                return false;
            }

            foreach (Hardware hardware in hardwares)
            {
                if (hardware.Version.ExpandHwVersions().Contains(hardwareVersion))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the selected software plus every entry it diffs from, ordered base first.
        /// Example: 1.2 DiffFor 1.1, 1.1 DiffFor 1.0, 1.0 without DiffFor gives [1.0, 1.1, 1.2].
        /// Throws KeyNotFoundException when GetCurrentSoftware finds nothing.
        /// </summary>
        public List<Software> FilterSoftwares(BaseExtensions document, Version? softwareVersion)
        {
            EnsureArg.IsNotNull(document, nameof(document));

            var currentSoftware = GetCurrentSoftware(document, softwareVersion);
            if (currentSoftware == null)
            {
                Log.Error($"Software version {softwareVersion} not found");
                throw new KeyNotFoundException($"Software version {softwareVersion} not found");
            }

            List<Software> result = new();
            do
            {
                result.Add(currentSoftware);
                // Compares the Version text against DiffFor exactly, with the invariant culture. A
                // missing DiffFor is compared as empty text, which normally matches nothing and
                // ends the walk.
                currentSoftware = document.Softwares.Find(
                    s => s.Version.Equals(currentSoftware.DiffFor ?? "", StringComparison.InvariantCulture));
            } while (currentSoftware != null);

            // The walk collects the requested software first, so reversing puts the base first and
            // the requested software last. UpdateSoftwaresForHardware applies the spec to that
            // last entry.
            result.Reverse();
            return result;
        }

        /// <summary>
        /// With no requested version, returns the last entry in list order, not the highest
        /// version. Otherwise it first tries an exact match after ToVersion. Failing that, it takes
        /// the highest version at or below the request. Example: entries 1.0, 1.2 and 2.0 with a
        /// request of 1.5 give 1.2, while a request of 0.9 gives null.
        /// </summary>
        private Software? GetCurrentSoftware(BaseExtensions document, Version? softwareVersion)
        {
            EnsureArg.IsNotNull(document, nameof(document));

            // there is no software version defined, return last.
            if (softwareVersion == null)
            {
                return GetLastSoftware(document);
            }

            // Exact software match
            Software? currentSoftware = document.Softwares.Find(s => s.Version.ToVersion() == softwareVersion);

            // Did not find exact software match, let's try to find the last matching lower (less or equal) version number
            if (currentSoftware == null)
            {
                // Sorting descending and then filtering means FirstOrDefault yields the largest
                // version that does not exceed softwareVersion.
                currentSoftware = document.Softwares
                    .OrderByDescending(s => s.Version.ToVersion()) // order by highest version number first
                    .Where(s => s.Version.ToVersion() <= softwareVersion) // take only versions that are below the software version number
                    .FirstOrDefault(); // take highest version from the result


                if (currentSoftware == null)
                {
                    Log.Warn(@$"Software {softwareVersion} not found, no matching last supported version found.");
                }
                else
                {
                    Log.Warn(@$"Software {softwareVersion} not found, returning last supported version: {currentSoftware.Version}.");
                }
            }
            return currentSoftware;
        }

        /// <summary>
        /// Picks the entry by position rather than by version; an empty Softwares list makes the
        /// indexer throw.
        /// </summary>
        public Software GetLastSoftware(BaseExtensions document)
        {
            return document.Softwares[document.Softwares.Count - 1];
        }

        /// <summary>
        /// Walks the softwares from last to first and grows a chain made of the requested version
        /// plus each version it extends. Within each software, every hardware entry whose expanded
        /// versions overlap the chain gets the requested version appended to its Version text. This
        /// edits those entries in place, so later Contains checks on the requested version also
        /// match inherited entries.
        /// </summary>
        public void UpdateSoftwaresForExtendedHardware(List<Software>? softwares, string hardwareVersion)
        {
            if (softwares == null)
            {
                return;
            }

            hardwareVersion = hardwareVersion.ToUpper();

            // create complete hardware extends hierarchy for given hardware version, eg. DE.01WW-1.00-03.EXP extends DE.01WW-1.00-02.EXP -> DE.01WW-1.00-01.EXP -> DE.01WW-1.00-00.EXP
            List<string> hardwareHierarchy = new List<string>() { hardwareVersion };
            // The chain only grows, so a link found in a newer software still applies while older
            // softwares are visited.
            for (int i = softwares.Count - 1; i >= 0; i--)
            {
                // Takes the first overlapping entry that declares Extends, so each software adds
                // at most one link to the chain.
                Hardware? hardware = softwares[i].Hardwares.FirstOrDefault(hardware => hardware.Version.ExpandHwVersions().Intersect(hardwareHierarchy).Any() && !string.IsNullOrWhiteSpace(hardware.Extends));

                if (hardware != null)
                {
                    hardwareHierarchy.Add(hardware.Extends!);
                }

                // While the chain holds only the requested version, nothing in this software is
                // tagged.
                if (hardwareHierarchy.Count == 1)
                {
                    continue;
                }

                foreach (Hardware tmpHardware in softwares[i].Hardwares)
                {
                    if (tmpHardware.Version.ExpandHwVersions().Intersect(hardwareHierarchy).Any())
                    {
                        // Adds the requested version to the list as an extra comma-separated
                        // entry, upper-cased, so ExpandHwVersions on this text includes it
                        // afterwards.
                        tmpHardware.Version += "," + hardwareVersion;
                    }
                }
            }
        }


        /// <summary>
        /// Goes over the softwares and removes and adds the relevant item from/to each one
        /// </summary>
        /// <param name="softwares">List of Softwares</param>
        /// <param name="hardwareVersion">Hardware version eg. CG.01WW-1.10-05.EXP</param>
        public void UpdateSoftwaresForHardware(List<Software>? softwares, string hardwareVersion, Spec2? specDoc)
        {
            if (softwares == null)
            {
                return;
            }

            hardwareVersion = hardwareVersion.ToUpper();

            // Matching entries contribute their items in a fixed order: remove, then add, then
            // modify. Afterwards every hardware entry is cleared, including the ones that did not
            // match.
            foreach (var software in softwares)
            {
                var hardwares = software.Hardwares.Where(h => h.Version.ExpandHwVersions().Contains(hardwareVersion));
                foreach (Hardware hardware in hardwares)
                {
                    InsertRemoveItems(software, hardware.Remove);
                    InsertAddItems(software, hardware.Add);
                    InsertModifyItems(software, hardware.Modify);
                }
                // Remove hardware elements from software, otherwise it will be possible to access them
                software.Hardwares.Clear();
            }

            if (specDoc != null)
            {
                // Only the last software in the list receives the spec items.
                UpdateWithSpec(softwares.LastOrDefault(), hardwareVersion, specDoc);
            }
        }

        /// <summary>
        /// Version.Parse throws FormatException on malformed text. Example: a spec minimum of 2.1
        /// and a software at 2.0.5 gives 2.0.5 &lt; 2.1, so the method only logs. Otherwise remove
        /// items are added before add items.
        /// </summary>
        private static void UpdateWithSpec(Software software, string hardwareVersion, Spec2 spec)
        {
            var minSpecSwVersion = Version.Parse(spec.MinSoftwareVersion);
            var currentSoftwareVersion = Version.Parse(software.Version);

            if (currentSoftwareVersion < minSpecSwVersion)
            {
                Log.Info("Current software version {SoftwareVersion} is less than minimum software version ({SpecMinSoftwareVersion}) for spec id: {SpecId}", currentSoftwareVersion, minSpecSwVersion, spec.Id);
                return;
            }
            RemoveSpecItems(software, spec.Remove, currentSoftwareVersion, hardwareVersion);
            AddSpecItems(software, spec.Add, currentSoftwareVersion, hardwareVersion);
        }

        /// <summary>
        /// The software's Remove container and list are created only when the spec actually has
        /// components to contribute.
        /// </summary>
        private static void RemoveSpecItems(Software software, RemoveComponents? removeItems, Version currentSoftwareVersion, string hwVersion)
        {
            if (removeItems?.Components == null || !removeItems.Components.Any())
            {
                return;
            }

            if (software.Remove == null)
                software.Remove = new RemoveItems();

            if (software.Remove.Items == null)
                software.Remove.Items = new List<Base.Item>();

            AddItems(software.Remove, removeItems, currentSoftwareVersion, hwVersion);
        }

        /// <summary>
        /// Mirrors RemoveSpecItems for the software's Add list.
        /// </summary>
        private static void AddSpecItems(Software software, AddComponents? addComponents, Version currentSoftwareVersion, string hwVersion)
        {
            if (addComponents?.Components == null || !addComponents.Components.Any())
            {
                return;
            }

            if (software.Add == null)
                software.Add = new AddItems();

            if (software.Add.Items == null)
                software.Add.Items = new List<Base.Item>();

            AddItems(software.Add, addComponents, currentSoftwareVersion, hwVersion);
        }

        /// <summary>
        /// Also receives software.Add, so AddItems must be usable wherever RemoveItems is expected.
        /// Components that fail SatisfiesFilter for this software and hardware version are skipped.
        /// </summary>
        private static void AddItems(RemoveItems baseItems, IWithComponentsList componentsToAdd, Version currentSoftwareVersion, string hwVersion)
        {
            foreach (var component in componentsToAdd.Components)
            {
                if (component.SatisfiesFilter(currentSoftwareVersion, hwVersion))
                    AddComponent(baseItems, component.ShallowCopy(), currentSoftwareVersion, hwVersion);
            }
        }

        /// <summary>
        /// Each spec component becomes its own Item, keyed by the Guid of the component after
        /// override resolution.
        /// </summary>
        private static void AddComponent(RemoveItems baseItems, Base.Component componentToAdd, Version currentSoftwareVersion, string hwVersion)
        {
            componentToAdd = componentToAdd.ResolveComponentOverride(currentSoftwareVersion, hwVersion);
            baseItems.Items.Add(new Base.Item { Guid = componentToAdd.Guid, Components = new List<Base.Component> { componentToAdd }});
        }

        /// <summary>
        /// Null or empty input changes nothing. Otherwise the containers are created on demand and
        /// the items are appended as they are, with no check for repeated guids. InsertAddItems and
        /// InsertModifyItems follow the same pattern for their lists.
        /// </summary>
        private void InsertRemoveItems(Software software, RemoveItems? removeItems)
        {
            if (removeItems == null)
            {
                return;
            }
            if ((removeItems.Items?.Count ?? 0) == 0)
            {
                return;
            }

            if (software.Remove == null)
            {
                software.Remove = new RemoveItems();
            }
            if (software.Remove.Items == null)
            {
                software.Remove.Items = new List<Base.Item>();
            }
            software.Remove.Items.AddRange(removeItems.Items!);
        }

        private void InsertAddItems(Software software, AddItems? addItems)
        {
            if (addItems == null)
            {
                return;
            }
            if ((addItems.Items?.Count ?? 0) == 0)
            {
                return;
            }

            if (software.Add == null)
            {
                software.Add = new AddItems();
            }
            if (software.Add.Items == null)
            {
                software.Add.Items = new List<Base.Item>();
            }
            software.Add.Items.AddRange(addItems.Items!);
        }

        private void InsertModifyItems(Software software, ModifyItems? modifyItems)
        {
            if (modifyItems == null)
            {
                return;
            }
            if ((modifyItems.Items?.Count ?? 0) == 0)
            {
                return;
            }

            if (software.Modify == null)
            {
                software.Modify = new ModifyItems();
            }
            if (software.Modify.Items == null)
            {
                software.Modify.Items = new List<Base.Item>();
            }
            software.Modify.Items.AddRange(modifyItems.Items!);
        }

        public void ReplaceSoftwarePlaceholdersWithItems(List<Base.Component> components, List<Software>? softwares)
        {
            // Not all modules have softwares
            if (softwares == null)
            {
                return;
            }
            // Computes the items still added after replaying every software's adds and removes in
            // order.
            var itemsToInsert = CalculateItemsForAdding(softwares);

            // Insert items to view configuration placeholders
            // this needs to be done separately because only guid placeholders are allowed in viewConfiguration
            List<string> guidListToRemove = InsertItemsToViewConfigurationPlaceholders(components, itemsToInsert);

            foreach (var software in softwares)
            {
                // Insert items to hardwares placehoders
                if (software.Hardwares != null)
                {
                    // Placeholders inside the hardware add items are filled too. This loop finds
                    // nothing once UpdateSoftwaresForHardware has cleared Hardwares.
                    foreach (var hardware in software.Hardwares)
                    {
                        if (hardware.Add?.Items != null)
                        {
                            foreach (var item in hardware.Add.Items)
                            {
                                List<string> insertedItemsGuids = InsertItemsToItsPlaceholders(item.Components, itemsToInsert);
                                guidListToRemove.AddRange(insertedItemsGuids);
                            }
                        }
                    }
                }

                // Insert items to software placehoders
                if (software?.Add?.Items != null)
                {
                    foreach (var item in software.Add.Items)
                    {
                        List<string> insertedItemsGuids = InsertItemsToItsPlaceholders(item.Components, itemsToInsert);
                        guidListToRemove.AddRange(insertedItemsGuids);
                    }
                }
            }

            // Remove all items from software.Add, that has been replaced by placeholders
            foreach (var sw in softwares.Select(software => software.Add))
            {
                sw?.Items.RemoveAll(i => guidListToRemove.Contains(i.Guid));
            }
        }

        /// <summary>
        /// Recurses depth-first and replaces each Placeholder with a NestedComponent that holds the
        /// matching item's components. LastOrDefault makes the latest matching item win. Example:
        /// if 1.0 and 1.1 both add guid A, the 1.1 item is used.
        /// </summary>
        private List<string> InsertItemsToItsPlaceholders(List<Base.Component> components, List<Base.Item> itemsToInsert)
        {
            // List of guids of inserted components of NestedComponent class
            // It is needed to remove these ones from `docs.Software.Add` list
            List<string> guidList = new List<string>();

            for (int i = 0; i < components.Count; ++i)
            {
                // This nested check runs before the placeholder replacement at the same index. As
                // a result, components just inserted for a placeholder are not searched in this
                // pass.
                if (components[i] is Base.NestedComponent nestedComponent)
                {
                    var guids = InsertItemsToItsPlaceholders(nestedComponent.Components, itemsToInsert);
                    guidList.AddRange(guids);
                }

                if (components[i] is Base.Placeholder ph)
                {
                    var itemToAdd = itemsToInsert.LastOrDefault(x => x.Guid == components[i].Guid);
                    if (itemToAdd != null)
                    {
                        guidList.Add(itemToAdd.Guid);
                        components[i] = new Base.NestedComponent() { Components = itemToAdd.Components };
                    }
                }
            }
            return guidList;
        }

        /// <summary>
        /// Searches only top-level ViewConfiguration components, and within them only their direct
        /// NestedComponent children and deeper. A Placeholder that sits directly under a
        /// ViewConfiguration is left as it is.
        /// </summary>
        private List<string> InsertItemsToViewConfigurationPlaceholders(List<Base.Component> components, List<Base.Item> itemsToInsert)
        {
            var viewConfigurations = components.OfType<Base.ViewConfiguration>();

            List<string> guidList = new List<string>();

            foreach (var viewConfiguration in viewConfigurations)
            {
                foreach (var component in viewConfiguration.Components)
                {
                    if (component is Base.NestedComponent nestedComponent)
                    {
                        guidList.AddRange(InsertItemsToItsPlaceholders(nestedComponent.Components, itemsToInsert));
                    }
                }
            }
            return guidList;
        }


        /// <summary>
        /// Visits softwares in list order, base first after FilterSoftwares. Each removal deletes
        /// only the first, oldest item with that guid. Example: 1.0 adds A and B, then 1.1 adds C
        /// and removes A, giving [B, C].
        /// </summary>
        private List<Base.Item> CalculateItemsForAdding(List<Software> softwares)
        {
            List<Base.Item> items = new List<Base.Item>();
            foreach (var software in softwares)
            {
                foreach (var addItem in software.Add?.Items ?? Enumerable.Empty<Base.Item>())
                {
                    items.Add(addItem);
                }
                // Removals run after the same software's additions, so a software may remove a
                // guid it has just added.
                foreach (var removeItem in software.Remove?.Items ?? Enumerable.Empty<Base.Item>())
                {
                    var item = items.FirstOrDefault(x => x.Guid == removeItem.Guid);
                    if (item != null)
                    {
                        items.Remove(item);
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// First collects custom IO names declared by CustomIoTable components anywhere in the
        /// tree, then prunes the whole tree against that list. IO items with an empty custom name
        /// are always kept.
        /// </summary>
        public void RemoveNotMatchingCustomIoItems(List<Base.Component> components)
        {
            var customIoNames = GetCustomIoNames(components);
            Log.Debug($"CustomIoNames count: {customIoNames.Count}");
            Log.Debug($"CustomIoNames: {string.Join("; ", customIoNames)}");
            RemoveCustomIos(components, customIoNames);
        }

        /// <summary>
        /// Removal happens before the recursion, so only the components that survive at this level
        /// are descended into.
        /// </summary>
        private void RemoveCustomIos(List<Base.Component> components, List<string> IoNames)
        {
            components.RemoveAll(c => c is Base.IOItem ioItem
                && !string.IsNullOrEmpty(ioItem.CustomIoItemName)
                && !IoNames.Contains(ioItem.CustomIoItemName));

            foreach (var c in components)
            {
                if (c is Base.NestedComponent nc)
                {
                    RemoveCustomIos(nc.Components, IoNames);
                }
            }
        }

        /// <summary>
        /// Walks the tree depth-first and keeps repeated names. Tables with an empty name
        /// contribute nothing.
        /// </summary>
        private List<string> GetCustomIoNames(List<Base.Component> components)
        {
            List<string> names = new List<string>();
            foreach (var component in components)
            {
                if (component is Base.NestedComponent nestedComponent)
                {
                    var tmpNames = GetCustomIoNames(nestedComponent.Components);
                    names.AddRange(tmpNames);
                }

                if (component is Base.CustomIoTable cio)
                {
                    if (!string.IsNullOrEmpty(cio.CustomIoItemName))
                    {
                        names.Add(cio.CustomIoItemName!);
                    }
                }
            }
            return names;
        }
    }
}
