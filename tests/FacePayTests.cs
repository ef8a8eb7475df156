/*
 * Checks DragonFlyCommandFactory. Pay and TinyApp build a new command around the content they are
 * given, while Cancel and Settings return one shared instance of each kind on every call. Cancel()
 * with no argument returns the same object as Cancel(true): a physical cancel of type CANCEL with
 * empty content. Cancel(false) is a separate TINY_APP command. A command made straight from its
 * content, outside the factory, has type UNDEFINED.
 */
using Com.Obberex.FacePay;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FacePayTests
{
    [Fact]
    public void FactoryBuildsEachTerminalCommand()
    {
        DragonFlyCommand pay = DragonFlyCommandFactory.Pay("12.50");
        Assert.Equal(DragonFlyMessageType.PAY, pay.MessageType);
        Assert.Equal("12.50", pay.Content);

        var physical = Assert.IsType<DragonFlyCancelCommand>(DragonFlyCommandFactory.Cancel(true));
        Assert.Equal(DragonFlyMessageType.CANCEL, physical.MessageType);
        Assert.True(physical.PhysicalCancel);
        Assert.Equal(string.Empty, physical.Content);
        Assert.Same(physical, DragonFlyCommandFactory.Cancel());
        Assert.Same(physical, DragonFlyCommandFactory.Cancel(true));

        var application = Assert.IsType<DragonFlyCancelCommand>(DragonFlyCommandFactory.Cancel(false));
        Assert.Equal(DragonFlyMessageType.TINY_APP, application.MessageType);
        Assert.False(application.PhysicalCancel);
        Assert.Same(application, DragonFlyCommandFactory.Cancel(false));

        DragonFlyCommand settings = DragonFlyCommandFactory.Settings();
        Assert.Equal(DragonFlyMessageType.SETTINGS, settings.MessageType);
        Assert.Same(settings, DragonFlyCommandFactory.Settings());

        DragonFlyCommand tinyApp = DragonFlyCommandFactory.TinyApp("{\"page\":1}");
        Assert.Equal(DragonFlyMessageType.TINY_APP, tinyApp.MessageType);
        Assert.Equal("{\"page\":1}", tinyApp.Content);
        // Two identical TinyApp calls still give two objects, so commands that carry content are
        // never shared.
        Assert.NotSame(tinyApp, DragonFlyCommandFactory.TinyApp("{\"page\":1}"));
    }

    [Fact]
    public void CommandMadeFromContentAloneIsUndefined()
    {
        Assert.Equal(DragonFlyMessageType.UNDEFINED, new DragonFlyCommand("raw").MessageType);
    }
}
