/// <summary>
/// Ending identifiers where None is 0 and each later member counts up by one, so Peace is 1 and
/// Coffee 30; reordering or inserting members shifts stored values.
/// </summary>
public enum Ending
{
    None = 0,
    Peace,
    Broken,
    Nuke,
    Pentagram,
    Illuminati,
    Past,
    Future,
    YinYang,
    BlackHole,
    Bender,
    SpaceInvader,
    Asteroid,
    Cthulhu,
    Panda,
    CityBoom,
    BloodyBaby,
    DeathStar,
    HappyDemon,
    Sandworm,
    StanleyParable,
    PapersPlease,
    Earthquake,
    Rocket,
    Ocean,
    Poltergeist,
    ToxicCloud,
    OfficeSpace,
    LitterBug,
    Wargames,
    Coffee
}
