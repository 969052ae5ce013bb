using UnityEngine;

/// <summary>
/// Categories that sounds are sorted into. Each entry's comment gives the kind of sound it covers;
/// new sounds with no clear group go under Generic.
/// </summary>
public enum SoundGroup {
    Music,       //playing background music
    Ambience,    //playing background ambience sounds, wind, water, etc.
    Foley,       //interactions with elements in the environment - like explosions and grabbables 
    Weapons,     //weapons - all sounds related to weapons, shots, reloads, explosions
    UI,          //ui related sounds, such as menu pops, etc
    Enemies,     //enemy interactions (prefires etc)
    VO,          //playing voice overs
    Generic,     //no specific target here - maybe AI sounds to investigate, generic sound we don't care about (hearthbeat etc)
}
