/*
 * Abstract shape renderer whose first constructed instance is kept in a static field.
 */
using SpreadsheetGear.Shapes;

internal abstract class DefaultShapeRenderer : ShapeRendererBase {
    private static DefaultShapeRenderer defaultInstance;

    protected DefaultShapeRenderer() {
        if (null == defaultInstance) {
            defaultInstance = this;
        }
    }
}
