/// <summary>
/// The beginner guides GuideProxy runs; TypeNull (also spelled GuideType_Null) while none runs.
/// </summary>
public enum GuideType
{
    TypeNull = 0,
    GuideType_Null = TypeNull,
    BuyAvatar = 1,
    AvatarExperience = 2,
    AvatarMatch = 3,
    AvatarLevelUpGuide = 4,
    CompositeGuide = 5,
    MissionChallenge = 6,
    GotoMission1 = 7,
    GotoMission2 = 8,
    GotoMission3 = 9,
    GetFriend = 10,
    CreateRoom = 11,
    HornWord = 12,
    GardenGuide = 13,
    GameGoGuide = 14,
    FateGuide = 15,
    RaffTenCion = 16,
}
