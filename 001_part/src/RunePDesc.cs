//秘文描述界面
public class RunePDesc : JalralinUICtrl
{
}
