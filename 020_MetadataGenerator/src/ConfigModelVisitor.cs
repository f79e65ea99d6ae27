/*
 * Walks configuration and extension models depth first and lazily. Each visited element becomes a
 * ConfigModelReference tagged with the software, hardware and modification type in force where it
 * was found. The public Visit methods seed a stack of Context values and pass it to the private
 * Impl methods. A level that changes a tag copies the stack with BranchContext and pushes a new
 * top, and CreateReference reads only that top. Copying instead of mutating matters because most
 * results are deferred iterators and Concat chains that run after the calling method has returned.
 * Containers that are yielded come before their children.
 */
using EnsureArg = EnsureThat.EnsureArg6;
using MetadataGenerator.BaseExtension;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using MetadataGenerator.Base;

namespace MetadataGenerator
{
    /// <summary>
    /// Enumerates <see cref="ConfigModelReference"/>s from a <see cref="Component"/>s in <see cref="Configuration"/> and <see cref="BaseExtensions"/>.
    /// </summary>
    public class ConfigModelVisitor
    {
        /// <summary>
        /// Recursively enumerates all <see cref="ConfigModelReference"/>s from the children of a <see cref="Configuration"/>.
        /// </summary>
        [return: NotNull]
        public IEnumerable<ConfigModelReference> VisitBaseConfiguration([NotNull] Configuration baseConfiguration)
        {
            // This is an iterator, so the null check runs when enumeration starts, not when the
            // method is called.
            EnsureArg.IsNotNull(baseConfiguration);

            // Base configuration components sit outside any extension, so the root context uses
            // BaseSoftware, AnyHardware and the default Add. No step below pushes a new context,
            // so every reference from here has InExtension false.
            var context = StartContext(
                new Context(
                    ConfigModelReference.BaseSoftware,
                    ConfigModelReference.AnyHardware)
            );

            if (baseConfiguration.Components != null)
            {
                foreach (var component in baseConfiguration.Components)
                {
                    foreach (var configModelReference in VisitComponentImpl(context, component))
                    {
                        yield return configModelReference;
                    }
                }
            }
        }

        /// <summary>
        /// Recursively enumerates all <see cref="ConfigModelReference"/>s from the children of a <see cref="BaseExtensions"/>.
        /// </summary>
        [return: NotNull]
        public IEnumerable<ConfigModelReference> VisitBaseExtensions([NotNull] BaseExtensions baseExtensions)
        {
            // As with VisitBaseConfiguration, this null check is deferred until the first
            // MoveNext.
            EnsureArg.IsNotNull(baseExtensions);

            var context = StartContext();

            if (baseExtensions.Softwares != null)
            {
                foreach (var software in baseExtensions.Softwares)
                {
                    // VisitSoftwareImpl copies the stack when it is called, so this entry is part
                    // of that branch. VisitSoftwareImpl then pushes its own context for the same
                    // software on top.
                    context.Push(
                        new Context(
                            software,
                            ConfigModelReference.AnyHardware
                        ));

                    foreach (var configModelReference in VisitSoftwareImpl(context, software))
                    {
                        yield return configModelReference;
                    }

                    // Pop runs only after the caller has consumed all of this software's
                    // references, leaving the shared stack empty again for the next software.
                    context.Pop();
                }
            }
        }

        /// <summary>
        /// Recursively enumerates all <see cref="ConfigModelReference"/>s from the children of a <see cref="Software"/>.
        /// </summary>
        [return: NotNull]
        public IEnumerable<ConfigModelReference> VisitSoftware([NotNull] Software software)
        {
            EnsureArg.IsNotNull(software);

            // VisitSoftware is not an iterator, so its null check runs at call time. An empty
            // start stack is enough because VisitSoftwareImpl pushes the software context before
            // anything calls Peek.
            var context = StartContext();

            return VisitSoftwareImpl(context, software);
        }

        /// <summary>
        /// Recursively enumerates all <see cref="ConfigModelReference"/>s from the children of the <see cref="ConfigModelReference.Element"/> in <paramref name="ref"/>.
        /// </summary>
        [return: NotNull]
        public IEnumerable<ConfigModelReference> VisitReferenceChildren(ConfigModelReference @ref)
        {
            // A default ConfigModelReference skips the constructor and has a null Element, which
            // this check rejects.
            EnsureArg.IsNotNull(@ref.Element);

            // Seeding the stack from the reference makes every descendant inherit its software,
            // hardware and modification type.
            var context = StartContext(new Context(@ref));

            // Arms are tested in order, and a Component arm placed earlier would swallow
            // NestedComponent. A TableControl reaches the Component arm, where VisitComponentImpl
            // descends into its columns. An element matching no arm throws.
            return @ref.Element switch
            {
                NestedComponent nestedComponent => VisitNestedComponentImpl(context, nestedComponent),
                Item item => VisitItemImpl(context, item),
                Component component => VisitComponentImpl(context, component),
                _ => throw new UnreachableException($"Type {@ref.Element.GetType().Name} was not handled.")
            };
        }

        [return: NotNull]
        private IEnumerable<ConfigModelReference> VisitSoftwareImpl(
            [NotNull] Stack<Context> currentContext,
            [NotNull] Software software)
        {
            // The software-level entry keeps AnyHardware until a hardware branch replaces it, and
            // its modification type is the default Add.
            var context = BranchContext(
                currentContext,
                new Context(
                    software,
                    ConfigModelReference.AnyHardware));

            // Items held directly by the software come first, then each hardware's items and spec
            // references.
            return VisitBaseItemsImpl(context, software)
                .Concat(VisitHardwaresImpl(context, software.Hardwares));
        }

        [return: NotNull]
        private IEnumerable<ConfigModelReference> VisitBaseItemsImpl([NotNull] Stack<Context> context, BaseItems baseItems)
        {
            if (baseItems == null) return Enumerable.Empty<ConfigModelReference>();

            // Groups are visited in Add, Modify, Remove order. A missing group or a null Items
            // list contributes nothing.
            return VisitItemsImpl(context, baseItems.Add?.Items, RefModificationType.Add)
                .Concat(VisitItemsImpl(context, baseItems.Modify?.Items, RefModificationType.Modify))
                .Concat(VisitItemsImpl(context, baseItems.Remove?.Items, RefModificationType.Remove));
        }

        [return: NotNull]
        private IEnumerable<ConfigModelReference> VisitHardwaresImpl([NotNull] Stack<Context> context, IEnumerable<BaseExtension.Hardware> hardwares)
        {
            if (hardwares != null)
            {
                foreach (var hardware in hardwares)
                {
                    foreach (var configModelReference in VisitHardwareImpl(context, hardware))
                    {
                        yield return configModelReference;
                    }
                }
            }
        }

        [return: NotNull]
        private IEnumerable<ConfigModelReference> VisitItemsImpl(
            [NotNull] Stack<Context> currentContext,
            IEnumerable<Item> items,
            RefModificationType modificationType)
        {
            if (items != null)
            {
                var lastContext = currentContext.Peek();
                var context = BranchContext(currentContext,
                    new Context(lastContext.Software, lastContext.Hardware, modificationType));

                foreach (var item in items)
                {
                    foreach (var configModelReference in VisitItemImpl(context, item))
                    {
                        yield return configModelReference;
                    }
                }
            }
        }

        [return: NotNull]
        private IEnumerable<ConfigModelReference> VisitHardwareImpl(
            [NotNull] Stack<Context> currentContext,
            BaseExtension.Hardware hardware)
        {
            if (hardware == null) return Enumerable.Empty<ConfigModelReference>();

            // The hardware replaces AnyHardware, while the software and modification type carry
            // over from the enclosing context.
            var lastContext = currentContext.Peek();
            var context = BranchContext(currentContext, new Context(lastContext.Software, hardware, lastContext.ModificationType));

            // Each Specs and Exp entry becomes one leaf reference tagged with this hardware, after
            // the hardware's own item groups.
            return VisitBaseItemsImpl(context, hardware)
                .Concat(VisitSpecsImpl(context, hardware.Specs))
                .Concat(VisitSpecsImpl(context, hardware.Exp));
        }

        [return: NotNull]
        private IEnumerable<ConfigModelReference> VisitSpecsImpl([NotNull] Stack<Context> context, List<ConfiguratorSpecRef> specRefs)
        {
            // Select defers CreateReference until enumeration, and a null list yields an empty
            // sequence.
            return specRefs?.Select(sr => CreateReference(context, sr))
                   ?? Enumerable.Empty<ConfigModelReference>();
        }

        [return: NotNull]
        private IEnumerable<ConfigModelReference> VisitComponentImpl([NotNull] Stack<Context> context, [NotNull] Component component)
        {
            // not all components can have child components
            switch (component)
            {
                case NestedComponent nestedComponent:
                    foreach (var configModelReference in VisitNestedComponentImpl(context, nestedComponent))
                    {
                        yield return configModelReference;
                    }

                    break;

                case TableControl tableControl:
                    foreach (var configModelReference in VisitTableControlImpl(context, tableControl))
                    {
                        yield return configModelReference;
                    }

                    break;

                // Any other component type is a leaf: one reference and no descent.
                default:
                    yield return CreateReference(context, component);
                    break;
            }
        }

        [return: NotNull]
        private IEnumerable<ConfigModelReference> VisitNestedComponentImpl(
            [NotNull] Stack<Context> context,
            [NotNull] NestedComponent nestedComponent)
        {
            // The container is yielded before its children. The children reuse the same stack, so
            // nesting never changes their tags.
            yield return CreateReference(context, nestedComponent);

            if (nestedComponent.Components != null)
            {
                foreach (var childComponent in nestedComponent.Components)
                {
                    foreach (var configModelReference in VisitComponentImpl(context, childComponent))
                    {
                        yield return configModelReference;
                    }
                }
            }
        }

        [return: NotNull]
        private IEnumerable<ConfigModelReference> VisitTableControlImpl(
            [NotNull] Stack<Context> context,
            [NotNull] TableControl tableControl)
        {
            // Columns go through VisitComponentImpl, so a column that is itself a NestedComponent
            // or TableControl is descended into as well.
            yield return CreateReference(context, tableControl);

            if (tableControl.Columns != null)
            {
                foreach (var column in tableControl.Columns)
                {
                    foreach (var configModelReference in VisitComponentImpl(context, column))
                    {
                        yield return configModelReference;
                    }
                }
            }
        }

        [return: NotNull]
        private IEnumerable<ConfigModelReference> VisitItemImpl(
            [NotNull] Stack<Context> context,
            [NotNull] Item item)
        {
            // An item's child components inherit the stack that VisitItemsImpl branched, so they
            // carry the item group's modification type.
            yield return CreateReference(context, item);

            if (item.Components != null)
            {
                foreach (var childComponent in item.Components)
                {
                    foreach (var configModelReference in VisitComponentImpl(context, childComponent))
                    {
                        yield return configModelReference;
                    }
                }
            }
        }

        private static ConfigModelReference CreateReference(
            [NotNull] Stack<Context> context,
            [NotNull] object element)
        {
            // Stops a boxed ConfigModelReference from being wrapped as the element of another
            // reference.
            EnsureArg.IsNotOfType(element, typeof(ConfigModelReference));

            // Only the top entry is read. Peek throws InvalidOperationException on an empty stack,
            // so every caller must have pushed a context before any reference is created.
            var hiContext = context.Peek();

            return new ConfigModelReference(
                element: element,
                software: hiContext.Software,
                hardware: hiContext.Hardware,
                modificationType: hiContext.ModificationType);
        }

        private static Stack<Context> StartContext([NotNull] params Context[] initialContexts)
        {
            // A stack built from an array pushes the elements in array order, so the last argument
            // becomes the top. With no arguments the stack is empty.
            return new Stack<Context>(initialContexts);
        }

        private static Stack<Context> BranchContext(
            [NotNull] Stack<Context> currentContext,
            [NotNull] params Context[] additionalContexts)
        {
            // Building a stack from another stack enumerates it top first, so the copy's order is
            // reversed. Only the newly pushed top is read later, and the caller's stack is left
            // unchanged for sibling sequences that run afterwards.
            var newContext = new Stack<Context>(currentContext);
            if (additionalContexts != null)
                foreach (var context in additionalContexts)
                    newContext.Push(context);
            return newContext;
        }

        /// <summary>
        /// An immutable set of the tags that new references are stamped with.
        /// </summary>
        private readonly struct Context
        {
            public Context([NotNull] Software software, [NotNull] BaseExtension.Hardware hardware, RefModificationType modificationType = RefModificationType.Add)
            {
                Software = EnsureThat.EnsureArg.IsNotNull(software);
                Hardware = EnsureThat.EnsureArg.IsNotNull(hardware);
                ModificationType = modificationType;
            }

            /// <summary>
            /// Copies a reference's tags so that traversal below it continues with them.
            /// </summary>
            public Context(ConfigModelReference @ref) : this(@ref.Software, @ref.Hardware, @ref.ModificationType)
            {
            }

            [NotNull]
            public Software Software { get; }

            [NotNull]
            public BaseExtension.Hardware Hardware { get; }

            public RefModificationType ModificationType { get; }
        }
    }
}
