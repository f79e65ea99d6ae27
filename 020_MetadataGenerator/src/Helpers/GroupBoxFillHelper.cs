/*
 * Resolves the layout's group box entries into device metadata objects and attaches them to the
 * GroupPanel, so the layout can be pruned afterwards. Plain parameters, list components, geofence
 * parameters, IO items and file transfers are each looked up through IUiItemsParser by id, list
 * id, geofence id or Guid. Entries that cannot be resolved are skipped, and for plain parameters
 * the box is flagged with RemoveGroupBox. File transfers that find no match get a null Guid.
 * LayoutCleanHelper later removes such components and any flagged box that is left without
 * components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using MetadataGenerator.Base;
using MetadataGenerator.Base.IoItems;
using MetadataGenerator.Lists;
using MetadataGenerator.Metadata;

namespace MetadataGenerator.Helpers
{
    public class GroupBoxFillHelper
    {
        /// <summary>
        /// Built once per helper; it overlays IO template values onto IO items in
        /// FillGroupBoxIoParameters.
        /// </summary>
        private readonly IMapper _mapper;
        private readonly IUiItemsParser _uiItemsParser;
        private readonly IMetadataDocumentsCollector _metadataDocumentsCollector;

        public GroupBoxFillHelper(IMetadataDocumentsCollector metadataDocumentsCollector, IUiItemsParser uiItemsParser)
        {
            _metadataDocumentsCollector = metadataDocumentsCollector;

            // copy only members that have a value
            var config = new MapperConfiguration(cfg => {
                
                // for "layout hints"
                cfg.CreateMap<IOItem, IOItem>()
                    .ForAllMembers(o => o.Condition((source, destination, member) => member != null));
                cfg.CreateMap<IoText, IoText>();
                // Texts are copied from Layouts separately because of special processing
            });
            // The IOItem map copies a member only when its source value is non-null, so an empty
            // template field keeps the item's own value.
            _mapper = config.CreateMapper();

            _uiItemsParser = uiItemsParser;
        }

        /// <summary>
        /// Turns each layout parameter entry into a component in groupBox.Components, carrying over
        /// the entry's UI attributes; entries that resolve to nothing are skipped.
        /// </summary>
        internal void FillGroupBoxParameters(GroupPanel groupBox, List<ListConfiguration> listConfigurations)
        {
            // A SwitchId of zero or below means the box has no on/off switch, so only a positive
            // id is checked.
            if (groupBox.SwitchId > 0 && _uiItemsParser.GetParameterById(groupBox.SwitchId) == null)
            {
                // switch-on/off parameter is not visible for device -> will be removed
                groupBox.RemoveGroupBox = true;
            }

            foreach (var box in groupBox.Parameters)
            {
                var component = _uiItemsParser.GetParameterById(box.Id);
                if (component == null)
                {
                    // Falls back to a list component; the shallow copy keeps the attribute copy
                    // below from writing to the object the parser returned.
                    component = _uiItemsParser.GetListComponent(box.ListId, box.IsComponentComposite, listConfigurations)?.ShallowCopy();

                    if (component == null)
                    {
                        // The box is only flagged here; LayoutCleanHelper.HandleGroupboxes removes
                        // it only if no components are left after filtering.
                        if (groupBox.Parameters.Any())
                            groupBox.RemoveGroupBox = true;
                        continue;
                    }
                }

                // The layout entry's UI attributes are written onto the resolved component.
                UiItemsParser.CopyUiControlAttributes(component, box);
                groupBox.Components.Add(component);
            }
        }

        /// <summary>
        /// Adds geofence parameters looked up by each entry's GeofenceId; entries that resolve to
        /// null are left out.
        /// </summary>
        internal void FillGroupBoxWithGeofenceParameters(GroupPanel groupBox)
        {
            // Skip if no parameter has a geofence id
            if (!groupBox.Parameters.Any(p => p.GeofenceId != null))
            {
                return;
            }

            foreach (var box in groupBox.Parameters)
            {
                var component = _uiItemsParser.GetGeofenceParameterById(box.GeofenceId);

                if (component != null)
                {
                    UiItemsParser.CopyUiControlAttributes(component, box);
                    groupBox.Components.Add(component);
                }
            }
        }

        /// <summary>
        /// Resolves IO entries by id; items that name an IoTemplate are completed from the device
        /// family's template document before they are added.
        /// </summary>
        internal void FillGroupBoxIoParameters(LayoutMetadata metadata, GroupPanel groupBox)
        {
            foreach (var item in groupBox.IoParameters)
            {
                var ioItem = _uiItemsParser.GetIoItemById(item.Id);

                if (ioItem != null)
                {
                    // The placeholder always comes from the layout entry, whether or not a
                    // template applies.
                    ioItem.Placeholder = item.Placeholder;

                    if (string.IsNullOrEmpty(ioItem.IoTemplate))
                    {
                        groupBox.IoItems.Add(ioItem);
                    }
                    else
                    {
                        // CAN Binary Inputs / Outputs - Processing of "IoTemplate" atribute
                        var ioTemplates = _metadataDocumentsCollector.GetDocument<IoTemplates.IOTemplates>(metadata.DeviceFamily, true);
                        // Names are compared case-insensitively; if no template matches, the IO
                        // item is not added to the box at all.
                        var template = ioTemplates.Templates.FirstOrDefault(i => i.Name.Equals(ioItem.IoTemplate, StringComparison.InvariantCultureIgnoreCase));
                        if (template != null)
                        {
                            // Template values overwrite the item's own values only where the
                            // template member is non-null, because of the mapper condition.
                            _mapper.Map(template.IoItem, ioItem);

                            // move DefaultText to TEXT Default (for consistency)
                            if (ioItem.Text != null)
                                ioItem.Text.Default = ioItem.DefaultText;

                            // Cleared after use, so the added item keeps its default only in
                            // Text.Default and no longer names a template.
                            ioItem.DefaultText = null;
                            ioItem.IoTemplate = null;

                            groupBox.IoItems.Add(ioItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completes FileTransfer components already in the box with Path, Label, AllowDelete and
        /// TransferType from the parameter registered under the same Guid.
        /// </summary>
        internal void FillGroupBoxFileTransfers(GroupPanel groupBox)
        {
            foreach (var fileTransfer in groupBox.Components.OfType<FileTransfer>())
            {
                var app = _uiItemsParser.GetParameterByGuid(fileTransfer.Guid) as FileTransfer;

                if (app != null)
                {
                    fileTransfer.Path = app.Path;
                    fileTransfer.Label = app.Label;
                    fileTransfer.AllowDelete = app.AllowDelete;
                    fileTransfer.TransferType = app.TransferType;
                }
                else
                {
                    // A null Guid makes LayoutCleanHelper.AcceptComponent drop this component, so
                    // unmatched transfers get no download or upload buttons.
                    fileTransfer.Guid = null;
                }
            }
        }
    }
}
