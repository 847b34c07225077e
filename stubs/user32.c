/* Stand-in da SetWindowDisplayAffinity da user32.dll do Windows (a chamada que tira a janela das capturas de tela).
   Compilado pelo build, fora do Windows, em libuser32.so ao lado do exe, onde o Mono o acha para "user32.dll".
   Não protege nada: devolve sucesso e escreve a chamada na saída de erro. */
#include <stdio.h>

int SetWindowDisplayAffinity(void *hWnd, unsigned int dwAffinity)
{
    fprintf(stderr, "[user32] SetWindowDisplayAffinity(%p, %u)\n", hWnd, dwAffinity);
    return 1;
}
