/*
 * Drives one phone session from a shared Portal, checking the home screen's text, that typed input
 * shows up, and that the privacy page replaces home until back.
 */
using Xunit;

// The start: the phone plays Android and creates MainActivity, which starts the app.
public class StartTests : IClassFixture<Portal>
{
    /// <summary>
    /// xUnit creates this fixture once and shares it across all tests in the class.
    /// </summary>
    readonly Portal portal;

    public StartTests(Portal portal)
    {
        this.portal = portal;
    }

    [Fact]
    public void HomeScreenShowsAndItsMenuOpensPages()
    {
        using (var phone = portal.Phone())
        {
            var home = phone.Screen;
            Assert.Contains("home_banner.jpg", home);
            Assert.Contains("entry (Username)", home);
            Assert.Contains("button Login", home);
            Assert.Contains("button Register", home);
            Assert.Contains("Forgot Username/Password?", home);
            Assert.Contains("row: Find a Provider", home);

            Assert.Contains("mokafor", phone.Send("type Username mokafor"));

            var privacy = phone.Send("tap Privacy Notice");
            Assert.Contains("Privacy Notice", privacy);
            // Login missing here shows the page replaced home rather than adding to it.
            Assert.DoesNotContain("button Login", privacy);

            Assert.Contains("button Login", phone.Send("back"));
        }
    }
}
