using CommLayer;
using Xunit;

public class PluginTests
{
    private readonly FeatureDriverAddressing.FeatureDriverAddressing _plugin = new FeatureDriverAddressing.FeatureDriverAddressing();

    [Fact]
    public void GetScriptPicksTheDriverByItsId()
    {
        var driver = new MemoryBankDriver();
        var baseScript = _plugin.GetScript(StringLookup.cg(23985), driver);
        var personalityScript = _plugin.GetScript(StringLookup.cg(24026), driver);

        Assert.NotNull(baseScript);
        Assert.NotNull(personalityScript);
        Assert.NotEqual(baseScript.GetType(), personalityScript.GetType());
        Assert.Null(_plugin.GetScript(StringLookup.cg(1), driver));
    }
}
