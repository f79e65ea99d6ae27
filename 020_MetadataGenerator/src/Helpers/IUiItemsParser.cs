/*
 * Contract for parsing component lists into IO and UI items. It also looks up IO items by AVL id
 * or IO id, parameters by GUID or nullable id, and geofence parameters, lists and custom buttons
 * by their string ids.
 */
using System.Collections.Generic;
using MetadataGenerator.Base;
using MetadataGenerator.BaseExtension;
using MetadataGenerator.Dialogs;
using MetadataGenerator.Lists;
using MetadataGenerator.Metadata;

namespace MetadataGenerator.Helpers;

public interface IUiItemsParser
{
    IOItem GetIoItemByAvlId(int avlId);

    IOItem GetIoItemById(int ioId);

    Component GetGeofenceParameterById(string geofenceId);

    Component GetListComponent(string listId, bool isComponentComposite = false,
        List<ListConfiguration> listConfigurations = null);

    Component GetParameterByGuid(string guid);

    Component GetParameterById(int? id);

    void ParseIoItemsFromComponentItems(List<Base.Component> items);

    void ParseUiItemsFromComponentItems(List<Base.Component> items);

    void PrepareParameterIdItems();
    
    CustomButton GetCustomButtonByRequestId(string requestId);
}
