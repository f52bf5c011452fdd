/// <summary>
/// Handles a command given an sg_鈼 context, the sender and sg_벬 arguments.
/// </summary>
internal interface ICommandHandler {
   void Handle(sg_鈼 context, object sender, sg_벬 args);
}
