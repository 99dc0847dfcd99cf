using Xunit;
public class Smoke : Scene { [Fact] public void Runs() { var t = Make<UnityEngine.UI.Text>(); Run(1); Assert.NotNull(t); } }
