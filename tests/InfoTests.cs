/*
 * Checks that InfoController reads game and economy data from bundled resources, spot-checking
 * room, booster, reward, deal and localized-name values.
 */
using Xunit;

public class InfoTests : GameTest
{
    [Fact]
    public void InfoControllerLoadsGameAndEconomyInfoFromResources()
    {
        InfoController info = InfoController.Instance;

        Assert.Equal(1.29f, info.GameInfo.version);
        Assert.Equal(BingoType.Bingo90, info.GameInfo.Rooms[1].type);
        Assert.Equal("Rooms/classic75", info.GameInfo.Rooms[0].imagePath);
        Assert.Equal(8, info.GameInfo.Rooms[0].collection.Length);
        Assert.Equal(BoosterType.KeysBoost, info.getBoosterByType(BoosterType.KeysBoost).type);
        Assert.Equal(7, info.EconomyInfo.DailyRewards.Length);
        Assert.Equal("coins_1000", info.EconomyInfo.coinDeals[0].productid);
        // First place earns 10, the +10 the top-50 leaderboard shows.
        Assert.Equal(10, info.GetLeaderboardReward(1));
        Assert.Equal("Classic 90", info.GetLocalizedRoomName("Classic90"));
    }
}
