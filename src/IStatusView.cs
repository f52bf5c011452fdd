/// <summary>
/// Status view that adds BeginUpdate and EndUpdate calls, a status string setter and an event
/// handler to IDispatcher.
/// </summary>
internal interface IStatusView : IDispatcher, sg_뉧 {
   void BeginUpdate();

   void SetStatus(string status);

   void Handle(object sender, sg_벬 args);

   void EndUpdate();
}
