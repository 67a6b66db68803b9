using System.Collections;

// 카드 행동 효과: 스텝 진행 중 코루틴으로 실행
public interface ICardEffect
{
    /// <summary>
    /// Nothing runs until the returned enumerator is advanced, for example by StartCoroutine.
    /// </summary>
    IEnumerator Execute(StepContext ctx);
}
