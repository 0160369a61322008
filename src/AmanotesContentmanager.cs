/*
 * Registers a content key with ContentNoteGenerator on Awake, and can parse a note file's bytes at
 * EXPERT difficulty, logging the note count and BPM or the error.
 */
using UnityEngine;
using Amanotes.ContentReader;
using System;
using System.Collections.Generic;

public class AmanotesContentmanager : MonoBehaviour
{
    string key = "CONTENT_KEY_PLACEHOLDER";
    
    private void Awake()
    {
        ContentNoteGenerator.InitKey(key);
    }

    private void ReadNotesData(byte[] contentFile)
    {
        NoteGeneration.GetNotes(contentFile, NoteTab.EXPERT, (List<NoteData> res, float bpm) =>
        {
            Debug.Log("Total notes: " + res.Count);

            Debug.Log("bpm: " + bpm);
        }, (string err) =>
        {
            Debug.Log(err);
        });
    }
}
