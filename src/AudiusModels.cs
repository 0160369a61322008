/*
 * Plain data classes that Newtonsoft.Json fills from a JSON reply listing collection-style items.
 * JsonProperty attributes map the snake_case keys, and the size-named image keys that cannot be C#
 * identifiers, onto the properties. AudiusDataModel is the root: its "data" array becomes a list
 * of Datum. Each Datum nests an Artwork and a User, and each User nests a CoverPhoto and a
 * ProfilePicture. Keys missing from the JSON leave their property at its default: null, 0 or
 * false.
 */
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

/// <summary>
/// Holds one image string per square size; "150x150" maps to smallArtwork.
/// </summary>
public class Artwork
{
    [JsonProperty("150x150")]
    public string smallArtwork { get; set; }

    [JsonProperty("480x480")]
    public string mediumArtwork { get; set; }

    [JsonProperty("1000x1000")]
    public string bigArtwork { get; set; }
}

/// <summary>
/// These keys name only a width, such as "640x", unlike the square keys used for artwork.
/// </summary>
public class CoverPhoto
{
    [JsonProperty("640x")]
    public string mediumPhoto { get; set; }
    
    [JsonProperty("2000x")]
    public string bigPhoto { get; set; }
}
public class ProfilePicture
{
    [JsonProperty("150x150")]
    public string sizeSmallImage { get; set; }

    [JsonProperty("480x480")]
    public string sizeMediumImage { get; set; }
           
    [JsonProperty("1000x1000")]
    public string sizeBigImage { get; set; }
}

public class User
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
/// One element of the root "data" array; the nested "artwork" and "user" objects deserialize into
/// Artwork and User.
/// </summary>
public class Datum
{
    [JsonProperty("artwork")]
    public Artwork Artwork { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("is_album")]
    public bool IsAlbum { get; set; }

    [JsonProperty("playlist_name")]
    public string PlaylistName { get; set; }

    [JsonProperty("repost_count")]
    public int RepostCount { get; set; }

    [JsonProperty("favorite_count")]
    public int FavoriteCount { get; set; }

    [JsonProperty("user")]
    public User User { get; set; }
    
    /// <summary>
    /// Declared as int, so a JSON value with a fractional part would not fit this property.
    /// </summary>
    [JsonProperty("duration")]
    public int Duration { get; set; }
}

/// <summary>
/// Being a struct, the root is copied on assignment; Data stays null when the reply has no "data"
/// key.
/// </summary>
public struct AudiusDataModel
{
    [JsonProperty("data")]
    public List<Datum> Data { get; set; }
}
