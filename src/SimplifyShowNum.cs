// The plain read-out of a string, as ShowNum shows it.
public class SimplifyShowNum : ShowNum
{
}
