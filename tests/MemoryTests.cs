/*
 * Checks that the Memory app opens MainPage through its frame at start and that Back closes it.
 */
using Xunit;

namespace Tests
{
    public class MemoryTests : PhoneTest
    {
        [Fact]
        public void AppOpensItsPageThroughTheFrameAndBackCloses()
        {
            var phone = Start("Memory");
            Assert.IsType<Memory.MainPage>(phone.Page);
            Assert.Contains("[navigated to] /MainPage.xaml", Output.ToString());

            phone.Do("back");
            Assert.True(phone.Closed);
        }
    }
}
