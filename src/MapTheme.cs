/// <summary>
/// Level and tile-edge themes. Any is the "no constraint" default and None an empty edge; the four
/// road themes the generator draws at random sit at values 1 to 4.
/// </summary>
public enum MapTheme
{
    Any,
    City,
    Farm,
    Forest,
    Highway,
    MilitaryCity,
    MilitaryDirt,
    None
}
