/*
 * Data classes that Newtonsoft.Json fills from a reply describing a single track. Unlike the list
 * reply, the root AudiusTrackModel maps "data" to one DatumTrack object rather than an array.
 * DatumTrack nests artwork and user objects and a remix_of object, whose "tracks" array becomes
 * Track entries that each hold only a parent track id. DatumTrack's artwork and user are typed
 * with Artwork and User from the other model file, and UserTrack likewise uses CoverPhoto and
 * ProfilePicture from there. Release date and tags stay raw strings, so any parsing is left to the
 * caller.
 */
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

/// <summary>
/// Same size keys as Artwork: one image string per square size.
/// </summary>
public class ArtworkTrack
{
    [JsonProperty("150x150")]
    public string smallArtwork { get; set; }

    [JsonProperty("480x480")]
    public string mediumArtwork { get; set; }

    [JsonProperty("1000x1000")]
    public string bigArtwork { get; set; }
}

/// <summary>
/// Holds only the id of the track this one remixes; every other field of the JSON entry is dropped.
/// </summary>
public class Track
{
    [JsonProperty("parent_track_id")]
    public string ParentTrackId { get; set; }
}

/// <summary>
/// Wraps the "tracks" array; a track that is not a remix can leave RemixOf null, so callers check
/// before reading Tracks.
/// </summary>
public class RemixOf
{
    [JsonProperty("tracks")]
    public List<Track> Tracks { get; set; }
}
public class CoverPhotoTrack
{
    [JsonProperty("640x")]
    public string mediumPhoto { get; set; }
    
    [JsonProperty("2000x")]
    public string bigPhoto { get; set; }
}
/// <summary>
/// The three square sizes of a profile picture, keyed like the artwork sizes.
/// </summary>
public class ProfilePictureTrack
{
    [JsonProperty("150x150")]
    public string smallProfileTex { get; set; }
    [JsonProperty("480x480")]
    public string midProfileTex { get; set; }
    [JsonProperty("1000x1000")]
    public string bigProfileTex { get; set; }
    
}

public class UserTrack
{
    [JsonProperty("album_count")]
    public int AlbumCount { get; set; }

    [JsonProperty("bio")]
    public string Bio { get; set; }

    [JsonProperty("cover_photo")]
    public CoverPhoto CoverPhoto { get; set; }

    [JsonProperty("followee_count")]
    public int FolloweeCount { get; set; }

    [JsonProperty("follower_count")]
    public int FollowerCount { get; set; }

    [JsonProperty("handle")]
    public string Handle { get; set; }

    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("is_verified")]
    public bool IsVerified { get; set; }

    [JsonProperty("location")]
    public string Location { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("playlist_count")]
    public int PlaylistCount { get; set; }

    [JsonProperty("profile_picture")]
    public ProfilePicture ProfilePicture { get; set; }

    [JsonProperty("repost_count")]
    public int RepostCount { get; set; }

    [JsonProperty("track_count")]
    public int TrackCount { get; set; }
}
/// <summary>
/// The single object under the root "data" key, holding track metadata plus nested artwork, user
/// and remix details.
/// </summary>
public class DatumTrack
{
    [JsonProperty("artwork")]
    public Artwork Artwork { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("genre")]
    public string Genre { get; set; }

    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("mood")]
    public string Mood { get; set; }

    /// <summary>
    /// Kept as the raw JSON string; no date conversion happens during deserialization.
    /// </summary>
    [JsonProperty("release_date")]
    public string ReleaseDate { get; set; }

    [JsonProperty("remix_of")]
    public RemixOf RemixOf { get; set; }

    [JsonProperty("repost_count")]
    public int RepostCount { get; set; }

    [JsonProperty("favorite_count")]
    public int FavoriteCount { get; set; }

    /// <summary>
    /// One string as sent, not split into separate tags.
    /// </summary>
    [JsonProperty("tags")]
    public string Tags { get; set; }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("user")]
    public User User { get; set; }
    
    [JsonProperty("duration")]
    public int Duration { get; set; }

    [JsonProperty("downloadable")]
    public bool Downloadable { get; set; }
}

/// <summary>
/// Root of the single-track reply; Data stays null when the reply has no "data" key.
/// </summary>
public class AudiusTrackModel
{
    [JsonProperty("data")]
    public DatumTrack Data { get; set; }
}
