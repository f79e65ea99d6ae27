/*
 * Contract for validating a file against a type, plus the add, modify and remove reference kinds.
 */
using System;

namespace MetadataGenerator;

public interface IValidator
{
    void Validate(Type objType, string filePath);
}

public enum RefModificationType
{
    Add,
    Modify,
    Remove
}
