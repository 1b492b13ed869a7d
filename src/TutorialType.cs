/// <summary>
/// The tutorials a user goes through once: the first (tutorial) match and each mini game's tip,
/// named "minigame_" and the mini game type in lower case.
/// </summary>
public enum TutorialType
{
    match_overall,
    minigame_overorunder,
    minigame_trueorfalse,
    minigame_elimination,
    minigame_namesearch,
    minigame_talrino,
    minigame_evrira,
    minigame_whoami,
    minigame_propasses,
    minigame_bradelio,
    minigame_dailymatch,
    minigame_choicemix,
    minigame_club,
    minigame_velravel,
    minigame_competition,
    minigame_quickie
}
