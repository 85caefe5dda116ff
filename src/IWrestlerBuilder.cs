/// <summary>
/// Dresses a skeleton from a CustomInfo and takes the result off again.
/// </summary>
public interface IWrestlerBuilder
{
  void Build(CustomInfo info);
  void Destroy();
}
