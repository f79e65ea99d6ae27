/*
 * Splits a list of items into as many protobuf messages as needed so that each message's
 * serialized size stays within a limit. One message is created and its repeated field is filled
 * with the remaining items. If the message is too large, the candidate prefix is halved until it
 * fits. Each prefix that fits becomes a chunk. The chunks are then poured into messages: the first
 * message is reused and each later one is created fresh. The method is an iterator, so the whole
 * split runs on the first MoveNext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Google.Protobuf;
using Google.Protobuf.Collections;

namespace Configurator.Core.Helpers;

internal static class ProtobufHelpers
{
    public static IEnumerable<TMessage> SplitToMultipleMessagesByMaxSerializedSize<TMessage, TRepeated>(
        Func<TMessage> createMessage, Func<TMessage, RepeatedField<TRepeated>> getRepeatedField,
        IEnumerable<TRepeated> items, int maxMessageSize) where TMessage : IMessage
    {
        EnsureArg.IsNotNull(createMessage, nameof(createMessage));
        EnsureArg.IsNotNull(getRepeatedField, nameof(getRepeatedField));
        EnsureArg.IsNotNull(items, nameof(items));
        // Size is measured on the whole message, so any fields that createMessage sets also count
        // toward maxMessageSize.
        EnsureArg.IsGte(maxMessageSize, 16, nameof(maxMessageSize));

        TMessage message = createMessage.Invoke();
        RepeatedField<TRepeated> repeatedField = getRepeatedField.Invoke(message);

        List<List<TRepeated>> itemsChunks = new List<List<TRepeated>>();
        List<TRepeated> remainingItems = items.ToList();
        while (remainingItems.Any())
        {
            List<TRepeated> itemsChunk = TakeItemsToFitMessageSize(message, repeatedField, remainingItems, maxMessageSize);
            // An empty chunk means even the first remaining item alone does not fit. The error
            // reports that item's position in the original sequence.
            if (itemsChunk.Count == 0)
            {
                throw new ArgumentOutOfRangeException(
                    $"Item at position {items.Count() - remainingItems.Count} is too big to serialize with message size limit {maxMessageSize}");
            }

            itemsChunks.Add(itemsChunk);
            // Chunks are halving prefixes, not tightest packings. With 10 items where only 6 fit,
            // the try of 10 fails and the try of 5 fits, so the next chunk starts at item 5.
            remainingItems = remainingItems.GetRange(itemsChunk.Count, remainingItems.Count - itemsChunk.Count);
        }

        // TakeItemsToFitMessageSize leaves the last tried items in the field, so it is cleared
        // before real content is added.
        repeatedField.Clear();

        if (!itemsChunks.Any())
        {
            // With no items at all, exactly one message with an empty repeated field is returned.
            yield return message; //empty message
            yield break;
        }

        foreach (List<TRepeated> itemsChunk in itemsChunks)
        {
            // The first chunk reuses the message created at the start. Every later chunk gets its
            // own message, so the yielded messages are distinct objects.
            if (!ReferenceEquals(itemsChunk, itemsChunks.First()))
            {
                message = createMessage.Invoke();
                repeatedField = getRepeatedField.Invoke(message);
            }

            repeatedField.AddRange(itemsChunk);
            yield return message;
        }
    }

    private static List<TRepeated> TakeItemsToFitMessageSize<TRepeated>(
        IMessage message, RepeatedField<TRepeated> repeatedField, List<TRepeated> items, int maxMessageSize)
    {
        // The field is overwritten with exactly the candidate items before each size check, so
        // earlier attempts do not add to the measurement.
        repeatedField.Clear();
        repeatedField.AddRange(items);

        if (message.CalculateSize() <= maxMessageSize)
        {
            return items;
        }

        return TakeItemsToFitMessageSize<TRepeated>(message, repeatedField, items.GetRange( 0, items.Count / 2), maxMessageSize);
    }
}
