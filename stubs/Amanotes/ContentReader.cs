// Stand-in for Amanotes' ContentReader: keeps the content key; it has no chart decoder, so note requests end in the error callback.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Amanotes.ContentReader
{
    public enum NoteTab
    {
        EXPERT
    }

    public class NoteData
    {
    }

    public static class ContentNoteGenerator
    {
        internal static string Key { get; private set; }

        public static void InitKey(string key)
        {
            Key = key;
            Debug.Log("ContentReader: key set");
        }
    }

    public static class NoteGeneration
    {
        public static void GetNotes(byte[] content, NoteTab tab, Action<List<NoteData>, float> onSuccess, Action<string> onError)
        {
            onError(ContentNoteGenerator.Key == null ? "ContentReader: key not set" : "ContentReader: no chart decoder in this build");
        }
    }
}
